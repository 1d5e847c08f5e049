using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.XForms.Gui;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConnectionReadyPage : CustomPopupPage
	{
		public ConnectionReadyPage (ICustomPopupDialogViewModel customPopupDialogViewModel)
            : base(customPopupDialogViewModel)
		{
			// Builds the XAML layout; the connect button binds ClosePopUpCommand from the binding
			// context.
			InitializeComponent ();
		}
	}
}
