using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.XForms.Gui;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckPopup : CustomPopupPage
	{
		public CheckPopup(ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel)
		{
			// Builds the XAML layout after the base constructor has received the view model.
			InitializeComponent();
		}
	}
}
