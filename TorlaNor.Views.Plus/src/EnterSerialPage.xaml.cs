/*
 * MAUI page whose content comes only from its compiled XAML markup.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterSerialPage : BaseContentPage
    {
        public EnterSerialPage()
        {
            // Builds the XAML-declared controls, which cannot be used before this call.
            InitializeComponent();
        }
    }
}
