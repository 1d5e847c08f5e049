using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseContentPage
    {
        /// <summary>
        /// Builds the page from its XAML; BaseContentPage provides the shared page behaviour.
        /// </summary>
        public SupportPage()
        {
            // Must run first so named XAML elements exist before any use.
            InitializeComponent();
        }
    }
}
