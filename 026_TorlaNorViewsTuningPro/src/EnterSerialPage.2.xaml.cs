using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaNor.Common.XForms.Gui;

namespace TorlaNor.Views.TuningPro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnterSerialPage : BaseContentPage
	{
		#region constructors
		public EnterSerialPage ()
		{
			// Loads the markup layout; named elements are null before this call.
			InitializeComponent ();
		}
		#endregion

	}
}
