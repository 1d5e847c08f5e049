using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BaseContentPage
    {
        /// <summary>
        /// Builds both layout templates from XAML; content starts as PortraitTemplate.
        /// </summary>
        public SettingsPage() => InitializeComponent();
    }
}
