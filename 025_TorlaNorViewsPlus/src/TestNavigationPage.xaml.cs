using TorlaNor.Common.XForms.Gui;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestNavigationPage : BaseContentPage
	{
		public TestNavigationPage(IStyleManager styleManager)
		{
			// Runs before InitializeComponent, whose StaticResource lookups resolve once at load.
			styleManager.ApplyStyle("default");

			InitializeComponent();
		}
	}
}
