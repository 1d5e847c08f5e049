using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RxDeactivatedOverlayView : Common.XForms.Gui.BaseOverlayView
	{
		public RxDeactivatedOverlayView ()
		{
			// Builds the compiled XAML; its bindings resolve against the inherited BindingContext.
			InitializeComponent ();
		}
	}
}
