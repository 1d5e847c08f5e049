using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FineTunePage : BaseContentPage
    {
        /// <summary>
        /// Layout comes from the paired XAML, compiled ahead of time by XamlCompilation.
        /// </summary>
        public FineTunePage()
        {
            // Must run first; named XAML elements stay null until it returns.
            InitializeComponent();
        }
    }
}
