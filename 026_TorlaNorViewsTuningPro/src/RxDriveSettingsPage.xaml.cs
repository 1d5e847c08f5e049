using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxDriveSettingsPage
    {
        public RxDriveSettingsPage(IStyleManager styleManager)
        {
            // Style is applied before InitializeComponent so XAML StaticResource lookups resolve
            // against it.
            styleManager.ApplyStyle("rxstyle");
            InitializeComponent();
        }
    }
}
