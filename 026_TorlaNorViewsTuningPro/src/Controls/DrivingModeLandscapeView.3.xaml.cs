using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DrivingModeLandscapeView : TorlaNor.Common.XForms.Gui.BaseOverlayView
	{
		/// <summary>
		/// Code-behind for the markup-defined overlay; XamlCompilation compiles the markup at build
		/// time.
		/// </summary>
		public DrivingModeLandscapeView()
		{
			// Must run first so the markup's content exists before any use.
			InitializeComponent();
		}
	}
}
