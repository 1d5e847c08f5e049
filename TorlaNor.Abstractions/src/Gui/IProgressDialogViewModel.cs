/*
 * State of a progress dialog: a double progress value, a main message and a secondary message, and
 * a flag for the black theme.
 */
namespace TorlaNor.Abstractions.Gui
{
    public interface IProgressDialogViewModel
    {
        double Progress { get; set; }
        string LoaderMessage { get; set; }
        string SubMessage { get; set; }
        bool UseBlackTheme { get; set; }
    }
}
