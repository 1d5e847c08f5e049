using prism=Prism;
using Prism.Ioc;

using TorlaNor.Common.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;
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
