/*
 * Code-behind for a compiled XAML overlay view based on BaseOverlayView; it only loads its markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.Plus.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WarmupTimerBaseOverlayView : BaseOverlayView
	{
		public WarmupTimerBaseOverlayView()
		{
			// Builds the controls declared in the paired XAML; without this call the view stays
			// empty.
			InitializeComponent();
		}
    }
}
