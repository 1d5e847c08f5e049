/*
 * Builds a page that applies the "default" style through the injected style manager, loads its
 * compiled XAML, then binds to the injected view model.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.ViewModels;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestNavigationPage : BaseContentPage
    {
        public TestNavigationPage(IStyleManager styleManager, TestNavigationPageViewModel testNavigationPageViewModel)
        {
            styleManager.ApplyStyle("default");

            InitializeComponent();
            // Setting the context after InitializeComponent lets bindings declared in the XAML
            // resolve against this view model.
            BindingContext = testNavigationPageViewModel;
        }
    }
}
