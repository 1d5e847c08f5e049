using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarProfilesPage : BaseContentPage
	{
		public CarProfilesPage ()
		{
			// Builds the page from its XAML; named elements are null until this runs.
			InitializeComponent ();
		}
	}
}
