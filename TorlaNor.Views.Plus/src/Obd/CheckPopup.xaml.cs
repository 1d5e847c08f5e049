/*
 * Popup page that passes its dialog view model to the CustomPopupPage base constructor, then
 * builds the controls from its compiled XAML layout.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckPopup : CustomPopupPage
	{
		public CheckPopup(ICustomPopupDialogViewModel customPopupDialogViewModel) : base(customPopupDialogViewModel)
		{
			InitializeComponent();
		}
	}
}
