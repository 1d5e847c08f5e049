using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FineTunePage : BaseContentPage
    {
        /// <summary>
        /// Layout comes from the paired XAML, compiled ahead of time by XamlCompilation.
        /// </summary>
        public FineTunePage(FineTunePageViewModel fineTunePageViewModel)
        {
            // Must run first; named XAML elements stay null until it returns.
            InitializeComponent();

            // The view model comes from the container, which builds it from its dependencies.
            BindingContext = fineTunePageViewModel;
        }
    }
}
