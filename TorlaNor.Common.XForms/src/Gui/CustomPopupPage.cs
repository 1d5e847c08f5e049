/*
 * Popup page that acts as a view-model-driven dialog. The constructor makes the view model the
 * binding context, turns off closing on a background tap and sets a popup animation.
 * WaitForUserConfirmation finishes only when the view model's GetResponseAsync finishes, and that
 * is how a caller such as DialogService gets the answer. Like the page bases, it swaps templates
 * when the width changes, but only from explicit PortraitTemplate or LandscapeTemplate resources.
 */
using TorlaNor.Abstractions.Gui;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    public class CustomPopupPage : PopupPage, ICustomPopupDialogView
    {
        private Double _width;
        private double _height;
        private ICustomPopupDialogViewModel _viewModel;

        public CustomPopupPage(ICustomPopupDialogViewModel customPopupDialogViewModel)
        {
            ViewModel = customPopupDialogViewModel;

            // Tapping outside cannot dismiss the popup, so the dialog ends only through the view
            // model's response.
            CloseWhenBackgroundIsClicked = false;

            Animation = new PopupAnimation();
        }

        public ICustomPopupDialogViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // Replacing the view model through this property rebinds the page in the same
                // step.
                BindingContext = _viewModel;
            }
        }

        public async Task<bool> WaitForUserConfirmation()
        {
            // Yields whatever the view model's response task produces. Wrapping the awaited value
            // in Task.FromResult adds no extra wait.
            return await Task.FromResult(await ViewModel.GetResponseAsync());
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            var oldWidth = _width;
            // The base allocation runs first, even when the size is unchanged.
            base.OnSizeAllocated(width, height);

            if (Equals(_width, width) && Equals(_height, height))
            {
                return;
            }

            _width = width;
            _height = height;

            // A width change is treated as a rotation. For example, going from 400x800 to 800x400
            // selects landscape.
            if (!Equals(width, oldWidth))
            {
                DeviceRotated(width < height ? PageOrientation.Portrait : PageOrientation.Landscape);
            }
        }

        private void DeviceRotated(PageOrientation po)
        {
            switch (po)
            {
                case PageOrientation.Portrait:
                    {
                        View template = TemplateFrom("PortraitTemplate");
                        if (template != null)
                        {
                            Content = template;
                            // The background changes only together with a found template. With no
                            // template, both the content and the background stay as they were.
                            BackgroundImageSource = BackgroundImagePortrait;
                        }
                        break;
                    }
                case PageOrientation.Landscape:
                    {
                        View template = TemplateFrom("LandscapeTemplate");
                        if (template != null)
                        {
                            Content = template;
                            BackgroundImageSource = BackgroundImageLandscape;
                        }
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unlike the page bases, there is no "ContentTemplate" fallback: a missing key returns
        /// null and nothing is swapped.
        /// </summary>
        private View TemplateFrom(string templateName)
        {
            if (Resources.ContainsKey(templateName))
            {
                return Resources[templateName] as View;
            }
            else
            {
                return null;
            }
        }

        public string BackgroundImageLandscape { get; set; }

        public string BackgroundImagePortrait { get; set; }
    }
}
