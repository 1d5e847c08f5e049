using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressDialogPage : PopupPage, IProgressDialogView
    {
        public ProgressDialogPage(IProgressDialogViewModel progressDialogViewModel)
        {
            InitializeComponent();
            BindingContext = progressDialogViewModel;
        }

        /// <summary>
        /// Throws if BindingContext is later replaced with a different type.
        /// </summary>
        public IProgressDialogViewModel ViewModel => (IProgressDialogViewModel)BindingContext;

        public async Task Close(bool animate = false)
        {
            // Popping with an empty stack would fail, so closing when no popup is shown does
            // nothing.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync(animate);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var mergedResourceDictionaries = Xamarin.Forms.Application.Current.Resources.MergedDictionaries.ToArray();

            // Orientation is inferred from size alone: width greater than height picks the
            // landscape style, so a square size gets the portrait one. Both keys are looked up in
            // the first merged dictionary, so it must exist and hold them.
            PageBackgroundImage.Style = width > height ?
                                            (Xamarin.Forms.Style)mergedResourceDictionaries[0]["SecondaryBackgroundImageLandscape"] :
                                            (Xamarin.Forms.Style)mergedResourceDictionaries[0]["SecondaryBackgroundImage"];
        }
    }
}
