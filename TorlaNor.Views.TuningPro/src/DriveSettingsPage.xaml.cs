/*
 * Builds the drive settings page by applying the "default" style, loading the compiled XAML
 * layout, and then binding the injected view model.
 */
#nullable enable
namespace TorlaNor.Views.TuningPro {
	using TorlaNor.Common.Maui.Gui;
	using Microsoft.Maui.Controls.Xaml;
	using TorlaNor.ViewModels.TuningPro;
	
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DriveSettingsPage : BaseContentPage {
		
		public DriveSettingsPage(IStyleManager styleManager, DriveSettingsPageViewModel driveSettingsPageViewModel) {
			styleManager.ApplyStyle("default");
			this.InitializeComponent();
			// Set after InitializeComponent, so the elements the layout creates inherit this view
			// model as the source for their bindings.
			this.BindingContext = driveSettingsPageViewModel;
		}
	}
}
