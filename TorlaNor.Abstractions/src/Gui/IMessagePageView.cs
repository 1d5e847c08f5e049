using System.Threading.Tasks;

namespace TorlaNor.Abstractions.Gui
{
    public interface IMessagePageView
    {
        IMessagePageViewModel ViewModel { get; set; }

        /// <summary>
        /// The Task completes once the user closes the message.
        /// </summary>
        Task<bool> WaitForUserConfirmation();
    }
}
