using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfilesPage : BaseContentPage
    {
        /// <summary>
        /// Layout comes from XAML compiled at build time, not parsed at runtime.
        /// </summary>
        public CarProfilesPage()
        {
            // Must run first; named XAML elements are null until it completes.
            InitializeComponent();
        }
    }
}
