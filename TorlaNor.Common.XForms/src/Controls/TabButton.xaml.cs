/*
 * Shows a tab button whose background image, front image and overlay color switch between an
 * active and an inactive look. Each look's image sources are bindable properties. Setting IsActive
 * runs a static callback that copies the matching pair of sources into the named elements from the
 * XAML and sets the overlay color. The sources are read only at that moment, so they must be set
 * before IsActive changes. Changing a source later does not refresh what is shown.
 */
using FormsControls.Base;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaNor.Common.XForms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabButton : ContentView
    {
        public TabButton()
        {
            // Must run before IsActive can change, because the callback writes into the child
            // elements that this call creates.
            InitializeComponent();
        }

        /// <summary>
        /// The image sources default to one-time binding, so a binding gives them the source value
        /// once and does not follow later changes.
        /// </summary>
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(TabButton), null, BindingMode.OneTime);
        public static readonly BindableProperty BackgroundImageInactiveSourceProperty = BindableProperty.Create(nameof(BackgroundImageInactiveSource), typeof(ImageSource), typeof(TabButton), null, BindingMode.OneTime);
        /// <summary>
        /// Only this property has a change callback, and its default binding is one-way, so a bound
        /// view-model flag restyles the button whenever the flag changes.
        /// </summary>
        public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(TabButton), null, BindingMode.OneWay, propertyChanged: IsActivePropertyChanged);
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(TabButton), null, BindingMode.OneTime);
        public static readonly BindableProperty ImageInactiveSourceProperty = BindableProperty.Create(nameof(ImageInactiveSource), typeof(ImageSource), typeof(TabButton), null, BindingMode.OneTime);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(TabButton), null, BindingMode.OneWay);
        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.Create(nameof(TapCommandParameter), typeof(object), typeof(TabButton), null, BindingMode.OneWay);

        /// <summary>
        /// Called by the binding system only when the value really changes, with newvalue holding
        /// the new bool.
        /// </summary>
        private static void IsActivePropertyChanged(BindableObject bindableObject, object oldvalue, object newvalue)
        {
            var _this = (TabButton)bindableObject;
            // When IsActive is true, the active sources are used; when false, the inactive ones
            // are used. If the chosen source is still null, the image is cleared.
            _this.BackgroundImage.Source = ((bool)newvalue) ? _this.BackgroundImageSource : _this.BackgroundImageInactiveSource;
            _this.FrontImage.Source = ((bool)newvalue) ? _this.ImageSource : _this.ImageInactiveSource;
            // The two overlay colors are fixed in code and cannot be set through a property.
            _this.Overlay.BackgroundColor = ((bool)newvalue) ? Color.FromHex("#8CFFFFFF") : Color.FromHex("#8C000000");
        }

        /// <summary>
        /// Lets XAML give this property as a string, which is turned into an ImageSource.
        /// </summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource BackgroundImageInactiveSource
        {
            get { return (ImageSource)GetValue(BackgroundImageInactiveSourceProperty); }
            set { SetValue(BackgroundImageInactiveSourceProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource BackgroundImageSource
        {
            get { return (ImageSource)GetValue(BackgroundImageSourceProperty); }
            set { SetValue(BackgroundImageSourceProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ImageInactiveSource
        {
            get { return (ImageSource)GetValue(ImageInactiveSourceProperty); }
            set { SetValue(ImageInactiveSourceProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public object TapCommandParameter
        {
            get { return (object)GetValue(TapCommandParameterProperty); }
            set { SetValue(TapCommandParameterProperty, value); }
        }
    }
}
