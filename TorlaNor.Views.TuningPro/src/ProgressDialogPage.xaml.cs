/*
 * A popup page that shows progress through the view model it is given as binding context, closes
 * by popping the popup stack, and changes its background image style when the page's width or
 * height changes.
 */
using System.Linq;
using System.Threading.Tasks;
using Mopups.Services;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.Views.TuningPro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressDialogPage : SimpleBasePopupPage, IProgressDialogView
    {
        public ProgressDialogPage(IProgressDialogViewModel progressDialogViewModel)
        {
            InitializeComponent();
            BindingContext = progressDialogViewModel;
        }

        /// <summary>
        /// Casts BindingContext on each access, so it reflects whatever the constructor or later
        /// code assigned.
        /// </summary>
        public IProgressDialogViewModel ViewModel => (IProgressDialogViewModel)BindingContext;

        public async Task Close(bool animate = false)
        {
            // Checks the stack first so that closing with no popup open does nothing. Otherwise it
            // pops the topmost popup.
            if (MopupService.Instance.PopupStack.Count > 0)
            {
                await MopupService.Instance.PopAsync(animate);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var mergedResourceDictionaries = Application.Current.Resources.MergedDictionaries.ToArray();

            // Landscape style is chosen only when width exceeds height, so a square size uses the
            // portrait style. Both styles come from the first merged dictionary.
            PageBackgroundImage.Style = width > height ?
                                            (Style)mergedResourceDictionaries[0]["SecondaryBackgroundImageLandscape"] :
                                            (Style)mergedResourceDictionaries[0]["SecondaryBackgroundImage"];
        }
    }
}
