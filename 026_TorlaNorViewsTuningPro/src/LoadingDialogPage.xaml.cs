using System.Linq;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.XForms;

namespace TorlaNor.Views.TuningPro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingDialogPage : PopupPage, ILoadingDialogView
    {
        public LoadingDialogPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Takes only the first merged dictionary; both background styles must live there, or
            // the cast-free lookup throws KeyNotFoundException.
            var resources = Application.Current.Resources.MergedDictionaries.ToArray()[0];

            // Width equal to height counts as portrait.
            PageBackgroundImage.Style = width > height
                ? (Style)resources["SecondaryBackgroundImageLandscape"]
                : (Style)resources["SecondaryBackgroundImage"];
        }
    }
}
