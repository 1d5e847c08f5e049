using Xamarin.Forms.Xaml;

namespace TorlaNor.TuningPro.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Style : Xamarin.Forms.ResourceDictionary
    {
    }
}
