/*
 * Builds a page from compiled XAML and binds its markup to the view model passed into its
 * constructor.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels.TuningPro;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFirstProductPage : BaseContentPage
    {
        public AddFirstProductPage(AddFirstProductPageViewModel addFirstProductPageViewModel)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the bindings created by the markup then read
            // from this view model.
            BindingContext = addFirstProductPageViewModel;
        }
    }
}
