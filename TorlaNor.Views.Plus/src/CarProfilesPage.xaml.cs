/*
 * Code-behind for a compiled XAML page built on BaseContentPage.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarProfilesPage : BaseContentPage
	{
		public CarProfilesPage ()
		{
			// Loads the controls declared in the page's markup.
			InitializeComponent ();
		}
	}
}
