/*
 * Abstract popup page that swaps content and background image when the orientation changes, with
 * no safe-area or back-button handling. The constructor caches the size from before layout.
 * OnSizeAllocated compares each new size with that cache and, only when the width changes,
 * classifies it as portrait (width < height) or landscape and calls DeviceRotated. DeviceRotated
 * takes an orientation template, or else the shared ContentTemplate, from Resources.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Gui
{
    public abstract class BasePopupPage : PopupPage
    {

        public string BackgroundImageLandscape { get; set; }

        public string BackgroundImagePortrait { get; set; }

        protected BasePopupPage()
        {
            Init();
        }

        /// <summary>
        /// Base layout runs on every path, and on the changed-size path it runs after the cache has
        /// been updated.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            var oldWidth = _width;
            if (Equals(_width, width) && Equals(_height, height))
            {
                base.OnSizeAllocated(width, height);
                return;
            }
            _width = width;
            _height = height;
            // If only the height changes, for example when an on-screen keyboard opens, the cache
            // is updated but the content and background stay as they are.
            if (!Equals(width, oldWidth))
            {
                DeviceRotated(width < height ? PageOrientation.Portrait : PageOrientation.Landscape);
            }
            base.OnSizeAllocated(width, height);
        }

        private double _width;
        private double _height;

        private void Init()
        {
            _width = Width;
            _height = Height;
        }

        /// <summary>
        /// The orientation-specific key wins and "ContentTemplate" is the fallback. A null result
        /// means nothing is swapped.
        /// </summary>
        private View TemplateFrom(string templateName)
        {
            if (!Resources.ContainsKey(templateName))
            {
                if (!Resources.ContainsKey("ContentTemplate"))
                {
                    return null;
                }
                return Resources["ContentTemplate"] as View;
            }
            return Resources[templateName] as View;
        }

        private void DeviceRotated(PageOrientation po)
        {
            switch (po)
            {
                case PageOrientation.Portrait:
                    {
                        // A null image name leaves the existing background in place.
                        if (BackgroundImagePortrait != null)
                        {
                            BackgroundImageSource = BackgroundImagePortrait;
                        }

                        View template = TemplateFrom("PortraitTemplate");
                        if (template != null)
                        {
                            Content = template;
                        }

                        break;
                    }
                case PageOrientation.Landscape:
                    {
                        if (BackgroundImageLandscape != null)
                        {
                            BackgroundImageSource = BackgroundImageLandscape;
                        }

                        View template = TemplateFrom("LandscapeTemplate");
                        if (template != null)
                        {
                            Content = template;
                        }
                        break;
                    }
                default:
                    // Reached only for an orientation other than the two that OnSizeAllocated
                    // computes.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
