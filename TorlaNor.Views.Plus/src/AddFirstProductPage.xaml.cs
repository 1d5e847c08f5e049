/*
 * Defines a compiled-XAML page whose constructor applies the "default" style through the injected
 * style manager, then loads its XAML layout.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFirstProductPage : BaseContentPage
    {
        public AddFirstProductPage(IStyleManager styleManager)
        {
            styleManager.ApplyStyle("default");
            InitializeComponent();
        }
    }
}
