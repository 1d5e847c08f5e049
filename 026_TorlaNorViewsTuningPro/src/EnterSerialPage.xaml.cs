using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlFilePath("EnterSerialPage.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterSerialPage : BaseContentPage
    {
        /// <summary>
        /// Compiled layout: XAML is parsed at build time, so markup errors fail the build.
        /// </summary>
        public EnterSerialPage()
        {
            // Must run first; the XAML-named controls stay null until it does.
            InitializeComponent();
        }
    }
}
