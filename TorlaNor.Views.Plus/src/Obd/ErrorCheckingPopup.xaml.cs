/*
 * Popup page whose compiled XAML is loaded after the base popup page receives the dialog view
 * model.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;

using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ErrorCheckingPopup : CustomPopupPage
	{
		public ErrorCheckingPopup(ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel)
		{
			// Runs after the base constructor, so the view model is already in place when the XAML
			// builds the controls.
			InitializeComponent();
		}
	}
}
