using TorlaNor.Common.XForms.Gui;

using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : BaseContentPage
    {
    }
}
