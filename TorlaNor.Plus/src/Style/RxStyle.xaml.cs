using Xamarin.Forms.Xaml;

namespace TorlaNor.Plus.Style
{
    /// <inheritdoc />
    /// <summary>
    /// Resource dictionary which contains the application styles
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxStyle : Xamarin.Forms.ResourceDictionary
    {
        public RxStyle()
        {
            // Loads the styles declared in RxStyle.xaml; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
