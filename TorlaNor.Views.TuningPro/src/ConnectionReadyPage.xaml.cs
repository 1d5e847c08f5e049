/*
 * Popup page whose layout comes from compiled XAML, passing its dialog view model straight to the
 * base popup class.
 */
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConnectionReadyPage : CustomPopupPage
	{
		public ConnectionReadyPage (ICustomPopupDialogViewModel customPopupDialogViewModel)
            : base(customPopupDialogViewModel)
		{
			// Builds the page from the compiled XAML markup.
			InitializeComponent ();
		}
	}
}
