/*
 * Code-behind for a compiled-XAML MAUI page deriving from ObdAnimationPage, adding no logic of its
 * own.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Obd
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StepTwoPage : ObdAnimationPage
	{
		public StepTwoPage()
		{
			// Builds the controls declared in this page's XAML markup.
			InitializeComponent ();
		}
	}
}
