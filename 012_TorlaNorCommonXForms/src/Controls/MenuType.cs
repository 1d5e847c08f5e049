namespace TorlaNor.Common.XForms.Controls
{
    /// <summary>
    /// Header menu variants; TopHeader's MenuType property defaults to Main.
    /// </summary>
    public enum MenuType
    {
        Main,
        Extended,
        Simple,
    }
}
