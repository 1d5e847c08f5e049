/*
 * Abstract page base that swaps content and background between portrait and landscape, copies the
 * iOS safe-area insets into the bindable SafePadding, passes appearing and disappearing on to the
 * view model, and handles the back button. The constructor caches the pre-layout size, sets a push
 * animation from the right and hides the navigation bar. OnSizeAllocated compares each new size
 * with that cache and calls DeviceRotated on a width change. DeviceRotated picks a template from
 * Resources and re-reads the safe area. OnAppearing also re-reads it.
 */
using System;
using FormsControls.Base;
using TorlaNor.Abstractions.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace TorlaNor.Common.XForms.Gui
{
    public abstract class BaseContentPage : ContentPage, IAnimationPage
    {
        public static readonly BindableProperty SafePaddingProperty = BindableProperty.Create("SafePadding", typeof(Thickness), typeof(BaseContentPage));
        /// <summary>
        /// Window in milliseconds, set to 300 in the constructor, within which a second back press
        /// on the root page is passed on to the system.
        /// </summary>
        private readonly long _doublePressIntervalMilliSec;

        /// <summary>
        /// Starts at construction time, so a back press within 300 ms of creating a root page
        /// already counts as the second press of a pair.
        /// </summary>
        DateTime _lastPressTime = DateTime.Now;
        public string BackgroundImageLandscape { get; set; }

        public string BackgroundImagePortrait { get; set; }

        public Thickness SafePadding
        {
            get { return (Thickness)GetValue(SafePaddingProperty); }
            set { SetValue(SafePaddingProperty, value); }
        }

        protected BaseContentPage()
        {
            _doublePressIntervalMilliSec = 300;
            PageAnimation = new PushPageAnimation()
            {
                Duration = AnimationDuration.Normal,
                Subtype = AnimationSubtype.FromRight,
            };
            // Init caches the Width and Height from before any layout (-1 in Xamarin.Forms), so
            // the first real allocation differs from them and runs DeviceRotated.
            Init();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        public IPageAnimation PageAnimation { get; }



        protected sealed override void OnSizeAllocated(double width, double height)
        {
            var oldWidth = _width;
            if (Equals(_width, width) && Equals(_height, height))
            {
                base.OnSizeAllocated(width, height);
                return;
            }
            _width = width;
            _height = height;
            // Rotation handling fires only when the width changes. A height-only change, such as a
            // keyboard, stores the size and only lays the page out again.
            if (!Equals(width, oldWidth))
            {
                // Width strictly less than height is portrait, so a square size counts as
                // landscape. For example, 390x844 is portrait and 844x390 is landscape.
                DeviceRotated(width < height ? PageOrientation.Portrait : PageOrientation.Landscape);
            }
            base.OnSizeAllocated(width, height);
        }

        private void SafeAreaRefresh()
        {
            // The inset is read fresh on each call, so bindings to SafePadding get the value for
            // the current orientation.
            Thickness safeAreaInsetsThickness = this.On<iOS>().SafeAreaInsets();
            SafePadding = safeAreaInsetsThickness;
        }


        private double _width;
        private double _height;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SafeAreaRefresh();
            // Only a CustomNavigationPage parent gets a transparent bar. Any other parent keeps
            // its colour.
            if ((Parent as CustomNavigationPage) is NavigationPage parent)
            {
                parent.BarBackgroundColor = Color.Transparent;
            }

            (BindingContext as IViewIModelAppearanceAware)?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as IViewIModelAppearanceAware)?.OnDisappearing();
        }

        private void Init()
        {
            _width = Width;
            _height = Height;
        }

        /// <summary>
        /// Looks up the orientation key first and falls back to the shared "ContentTemplate" key.
        /// It returns null when neither key exists or the entry is not a View.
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
                        // A null image name keeps the current background instead of clearing it.
                        if (BackgroundImagePortrait != null)
                        {
                            BackgroundImageSource = BackgroundImagePortrait;
                        }

                        View template = TemplateFrom("PortraitTemplate");
                        // Content is swapped only when a template exists, so a page without these
                        // resources keeps the content it was given.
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
                    throw new ArgumentOutOfRangeException();
            }
            // The insets depend on orientation, so they are re-read after the new content is set.
            SafeAreaRefresh();
        }

        protected override bool OnBackButtonPressed()
        {
            var currentPressTime = DateTime.Now;
            // On the root page, a second press within 300 ms returns false so the platform does
            // its default back action. For example, with presses at t=0 and t=200 ms, the first is
            // absorbed and stamps the time, and the second passes through.
            if ((currentPressTime - _lastPressTime).TotalMilliseconds <= _doublePressIntervalMilliSec && Navigation.NavigationStack.Count == 1)
            {
                return false;
            }

            // When there is a page or modal to go back to, a view model implementing
            // INavigationBackAware takes over and the press is consumed. Otherwise the base Page
            // handling decides.
            if (Navigation.NavigationStack.Count > 1 || Navigation.ModalStack.Count > 0)
            {
                if (BindingContext is INavigationBackAware backButtonHandlingViewModel)
                {
                    backButtonHandlingViewModel.OnBack();
                    return true;
                }
                return base.OnBackButtonPressed();
            }

            // Only an absorbed root-page press updates the timestamp, so presses on deeper pages
            // do not open the double-press window.
            _lastPressTime = currentPressTime;
            return true;
        }


    }
}
