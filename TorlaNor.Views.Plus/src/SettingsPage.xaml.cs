/*
 * A content page whose layout is compiled from its paired XAML markup.
 */
namespace TorlaNor.Views.Plus
{
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SettingsPage : TorlaNor.Common.Maui.Gui.BaseContentPage
    {
        /// <summary>
        /// Controls declared in XAML exist only after InitializeComponent runs.
        /// </summary>
        public SettingsPage() => InitializeComponent();
    }
}
