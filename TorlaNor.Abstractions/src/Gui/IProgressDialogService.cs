using System.Threading.Tasks;

namespace TorlaNor.Abstractions.Gui
{
    /// <summary>
    /// A progress dialog on the popup stack; Progress runs from 0 to 1.
    /// </summary>
    public interface IProgressDialogService
    {
        double Progress { get; set; }
        string LoaderMessage { get; set; }
        string SubMessage { get; set; }
        Task ShowProgressDialogAsync(double startProgress = 0, string loaderMessage = "", string subMessage = "", bool useDarkBackground = false);
        Task CloseProgressDialogAsync(bool animate = true);
    }
}
