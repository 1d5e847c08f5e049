using prism=Prism;
using Prism.Ioc;

using TorlaNor.Common.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Enums;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfileSettingsPage : BaseContentPage
    {
        public CarProfileSettingsPage()
        {
            // Builds the controls from the markup compiled at build time; named elements stay null
            // until then.
            InitializeComponent();
          
        }
    }
}
