using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseContentPage
    {
        /// <summary>
        /// Builds the page from its XAML; BaseContentPage provides the shared page behaviour.
        /// Layouts live as PortraitTemplate and LandscapeTemplate resources, not in the page body.
        /// </summary>
        public SupportPage(SupportPageViewModel supportPageViewModel)
        {
            // Must run first so named XAML elements exist before any use.
            // Builds the XAML-defined resources, including both layout templates, before use.
            InitializeComponent();
            BindingContext = supportPageViewModel;
        }
    }
}
