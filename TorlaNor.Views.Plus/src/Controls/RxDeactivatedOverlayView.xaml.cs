/*
 * Overlay view whose content comes wholly from its XAML markup, compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RxDeactivatedOverlayView : Common.XForms.Gui.BaseOverlayView
	{
		public RxDeactivatedOverlayView ()
		{
			// Builds the XAML-declared content; without this call the overlay stays empty.
			InitializeComponent ();
		}
	}
}
