namespace TorlaNor.Common.Maui.Controls
{
    /// <summary>
    /// Header menu variants; TopHeader's MenuType property defaults to Main.
    /// </summary>
    public enum MenuType
    {
        Main,
        Extended,
        Simple,

        // The names the pages use; the header itself does not read the menu type.
        Default = Main,
        Menu = Main,
        Burger = Main,
    }
}
