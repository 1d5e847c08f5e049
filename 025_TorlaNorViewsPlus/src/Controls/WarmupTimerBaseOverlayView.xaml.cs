using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.Plus.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WarmupTimerBaseOverlayView : BaseOverlayView
	{
		public WarmupTimerBaseOverlayView()
		{
			// Loads the XAML; its bindings need a BindingContext supplied from outside.
			InitializeComponent();
		}
    }
}
