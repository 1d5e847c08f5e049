using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseContentPage
    {
        /// <summary>
        /// Layouts live as PortraitTemplate and LandscapeTemplate resources, not in the page body.
        /// </summary>
        public SupportPage()
        {
            // Builds the XAML-defined resources, including both layout templates, before use.
            InitializeComponent();
        }
    }
}
