/*
 * MAUI flyout page whose content is declared in paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus {
	public partial class MasterPage : FlyoutPage {

		public MasterPage() {
			// Builds the XAML-declared content before the page is used.
			InitializeComponent();
		}
	}
}
