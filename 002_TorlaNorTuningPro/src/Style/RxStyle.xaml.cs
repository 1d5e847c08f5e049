using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.TuningPro.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxStyle : ResourceDictionary
    {
        /// <summary>
        /// Creating an instance fills this dictionary with the styles from the paired XAML file.
        /// </summary>
        public RxStyle()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
