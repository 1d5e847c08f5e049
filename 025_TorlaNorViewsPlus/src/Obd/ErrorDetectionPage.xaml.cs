using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
  [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
  public partial class ErrorDetectionPage : BaseContentPage
  {
    /// <summary>
    /// Layout comes from the compiled XAML; common behaviour comes from BaseContentPage.
    /// </summary>
    public ErrorDetectionPage()
    {
      // Builds the markup-defined layout; named elements are unset before this call.
      InitializeComponent();
    }
  }
}
