/*
 * Shows a progress dialog popup bound to the given view model; on each real size change it swaps
 * the background image and gradient direction between landscape and portrait, using resources from
 * the app's first merged dictionary.
 */
using System.Linq;
using Mopups.Pages;
using TorlaNor.Common.Maui;
using TorlaNor.Abstractions.Gui;
using Microsoft.Maui.Controls;

namespace TorlaNor.Views.Plus
{
    public partial class ProgressDialogPage : PopupPage, IProgressDialogView
    {
        /// <summary>
        /// Last allocated size, starting at zero, so the background is rebuilt only when the size
        /// actually changes.
        /// </summary>
        private double _width;
        private double _height;

        public ProgressDialogPage(IProgressDialogViewModel progressDialogViewModel)
        {
            // Set before InitializeComponent so XAML bindings resolve against the view model
            // immediately.
            BindingContext = progressDialogViewModel;
			InitializeComponent();
			// Must follow InitializeComponent, which creates CustomProgressBar.
			ProgressBarHeightAndroid();
		}
        public IProgressDialogViewModel ViewModel => (IProgressDialogViewModel)BindingContext;
        
        private void ProgressBarHeightAndroid()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                CustomProgressBar.HeightRequest = 10;
            }          
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width != _width || height != _height)
            {
                _width = width;
                _height = height;

                // Throws IndexOutOfRangeException if no merged dictionary exists.
                var myResourceDictionary = Application.Current.Resources.MergedDictionaries.ToArray()[0];
                PageBackgroundImage.Source = width > height ?
                    ((Image)myResourceDictionary["PageBackgroundImageLandscape"]).Source :
                    ((Image)myResourceDictionary["PageBackgroundImage"]).Source;
                var gradientList = (GradientStopCollection)myResourceDictionary["GradientPageOverlay"];

                // Width greater than height counts as landscape: the gradient runs left to right
                // at mid-height, otherwise top to bottom.
                PageBackgroundImageGradient.Background = width > height ?
                    new LinearGradientBrush(gradientList, new Point(0, 0.5), new Point(1, 0.5)) :
                    new LinearGradientBrush(gradientList, new Point(0.5, 0), new Point(0.5, 1));
            }
        }
    }
}
