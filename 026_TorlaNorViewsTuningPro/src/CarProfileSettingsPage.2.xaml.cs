using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarProfileSettingsPage : BaseContentPage
    {
    }
}
