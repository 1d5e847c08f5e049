using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseContentPage
    {
        /// <summary>
        /// Builds the controls declared in the page's compiled layout.
        /// </summary>
        public SupportPage()
        {
            InitializeComponent();
        }
    }
}
