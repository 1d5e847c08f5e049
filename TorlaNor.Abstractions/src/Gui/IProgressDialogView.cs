/*
 * Exposes the progress dialog's view model as a read-only property.
 */
namespace TorlaNor.Abstractions.Gui
{
    public interface IProgressDialogView
    {
        IProgressDialogViewModel ViewModel { get; }
    }
}
