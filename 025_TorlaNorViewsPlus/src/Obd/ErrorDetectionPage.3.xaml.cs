using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ErrorDetectionPage : BaseContentPage
	{
	}
}
