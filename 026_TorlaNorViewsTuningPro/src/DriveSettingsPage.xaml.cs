#nullable enable
namespace TorlaNor.Views.TuningPro {
	using TorlaNor.Common.XForms.Gui;
	using Xamarin.Forms.Xaml;
	
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DriveSettingsPage : BaseContentPage {
		
		public DriveSettingsPage(IStyleManager styleManager) {
			// Style is applied before InitializeComponent so StaticResource lookups in the XAML
			// can resolve against it.
			styleManager.ApplyStyle("default");
			this.InitializeComponent();
		}
	}
}
