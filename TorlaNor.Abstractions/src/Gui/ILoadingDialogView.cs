namespace TorlaNor.Abstractions.Gui
{
    /// <summary>
    /// The loading overlay that DialogService pushes onto the popup stack.
    /// </summary>
    public interface ILoadingDialogView
    {
    }
}
