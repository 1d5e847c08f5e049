/*
 * Code-behind for a page built on BaseContentPage, with its XAML compiled at build time.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarProfileSettingsPage : BaseContentPage
	{
		public CarProfileSettingsPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
