/*
 * View model contract of IMessagePageView: title, message, close command and an awaitable answer.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace TorlaNor.Abstractions.Gui
{
    public interface IMessagePageViewModel
    {
        string Title { get; set; }
        string Message { get; set; }
        IRelayCommand ClosePopUpCommand { get; }
        Task<bool> GetResponseAsync();
    }
}
