/*
 * Code-behind for a MAUI content view whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.TuningPro.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmartWarmupTimerView : ContentView
{
	public SmartWarmupTimerView()
	{
		// Builds the XAML-defined children, so named elements exist only after this call.
		InitializeComponent();
	}
}
