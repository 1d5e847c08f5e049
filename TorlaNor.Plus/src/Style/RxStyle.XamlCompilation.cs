using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Plus.Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RxStyle : ResourceDictionary
    {
    }
}
