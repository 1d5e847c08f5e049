namespace TorlaNor.Abstractions.Gui
{
    /// <summary>
    /// A general popup whose page the caller picks by its view id.
    /// </summary>
    public interface ICustomPopupDialogViewModel : IGeneralPopupDialogViewModel
    {
    }
}
