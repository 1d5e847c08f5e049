/*
 * Popup page that, whenever its size is allocated, switches its background image between landscape
 * and portrait styles taken from the application's resources.
 */
using System.Linq;
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.Views.TuningPro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingDialogPage : SimpleBasePopupPage, ILoadingDialogView
    {
        public LoadingDialogPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Uses the first merged resource dictionary; with none merged, indexing the empty
            // array throws.
            var resources = Application.Current.Resources.MergedDictionaries.ToArray()[0];

            // A square size, such as 500 by 500, is not wider than tall, so it gets the portrait
            // style.
            PageBackgroundImage.Style = width > height
                ? (Style)resources["SecondaryBackgroundImageLandscape"]
                : (Style)resources["SecondaryBackgroundImage"];
        }
    }
}
