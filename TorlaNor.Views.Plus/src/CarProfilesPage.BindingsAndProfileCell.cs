/*
 * Builds the car profile list page: when its data is loaded it creates a page resource dictionary,
 * attaches the page's async handlers to the view model's commands, and marks which profiles are
 * selected. The cell builder assembles each profile row in code: an avatar, the profile name,
 * module icons and a delete button. Most properties of the row are bound to the profile item. The
 * delete command and the page-wide select-only mode are bound to the page's BindingContext
 * instead. Styles and converters come from FindResource, which searches the page dictionary first
 * and then the application dictionary.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing.Net.Mobile.Forms;

using TorlaNor.Abstractions.Query;
using TorlaNor.Abstractions.Repositories;
using TorlaNor.Abstractions.Services;
using TorlaNor.Common.Utilities;
using TorlaNor.Common.Maui;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Common.XForms.Messages;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Models;
using TorlaNor.ViewModels;
using TorlaNor.ViewModels.Plus;
using TorlaNor.Abstractions.TuningModules;

namespace TorlaNor.Views.Plus
{
    public partial class CarProfilesPage : BaseContentPage
    {
        /// <summary>
        /// Set only in InitializeBindings, so it is null until OnContentPageDataLoaded has run.
        /// </summary>
        private CarProfilesPageViewModel carProfilesPageViewModel;

        public CarProfilesPage()
        {
            InitializeComponent();
            BackgroundImageSource = CommonLogos.CommonBackground;
        }

        /// <summary>
        /// Execute Resource Initializations
        /// </summary>
        private void InitializeResources()
        {
            // Replaces any existing page dictionary, so page-level lookups in FindResource only
            // see what is added here; styles and converters must therefore come from the
            // application resources.
            Resources = new ResourceDictionary();
            Resources.Add(CommonResources.LoadStringResources(new StringResourcesViewModel(), "SecondaryLabel"));
        }
        /// <summary>
        /// Execute Data Bindings.
        /// </summary>
        private void InitializeBindings()
        {
            // Throws InvalidCastException if the page is bound to a different view model type.
            carProfilesPageViewModel = (CarProfilesPageViewModel)viewModelBase;
            // Each command wraps one of the page's async handlers; the select and delete commands
            // take an ICarProfile parameter.
            carProfilesPageViewModel.CreateNewCarProfileCommand = ReactiveCommand.CreateFromTask(CreateNewCarProfileAsync);
            carProfilesPageViewModel.SelectCarProfileCommand = ReactiveCommand.CreateFromTask<ICarProfile>(SelectCarProfileAsync);
            carProfilesPageViewModel.DeleteCarProfileCommand = ReactiveCommand.CreateFromTask<ICarProfile>(DeleteCarProfileAsync);
            carProfilesPageViewModel.RefreshCarProfilesCommand = ReactiveCommand.CreateFromTask(LoadCarProfilesAsync);
            // True only on Android; this flag hides the delete button and feeds the opacity and
            // enabled multibindings of every row.
            carProfilesPageViewModel.SelectOnlyProfileMode = Device.RuntimePlatform == Device.Android ? true : false;
        }
        /// <summary>
        /// Is invoked after the UI-element has been bound to its data context (see BindingContext)
        /// </summary>
        protected override void OnContentPageDataLoaded()
        {
            // IsBusy stays true for the whole setup and is cleared after the base call.
            IsBusy = true;

            // Resources come before bindings. Bindings must run before the selection pass that
            // follows, which reads carProfilesPageViewModel. That pass sets IsSelected only when
            // select-only mode is on and the item's Id equals SelectedCarProfile.Id, so on other
            // platforms every item is deselected.
            InitializeResources();
            InitializeBindings();

            ((ObservableCollection<ICarProfile>)carProfilesPageViewModel.CarProfiles.ItemsSource).ForEach(item => item.IsSelected = ((carProfilesPageViewModel.SelectOnlyProfileMode) && (item.Id == carProfilesPageViewModel.SelectedCarProfile.Id)) ? true : false);

            // Runs after the selection flags are set, so base handling sees the final IsSelected
            // values.
            base.OnContentPageDataLoaded();
            IsBusy = false;
        }

        /// <summary>
        /// Creates the cell that shows a single car profile.
        /// </summary>
        private ViewCell CreateCarProfileCell()
        {
            // The ellipse clip is centred at (30,30) with radius 30, which matches HeightRequest
            // 60. Width is bound to the height below, so the 60x60 image is cut into a circle.
            var avatarImage = new Image
            {
                Margin = new Thickness(10),
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Clip = new Xamarin.Forms.Shapes.EllipseGeometry
                {
                    Center = new Point(30, 30),
                    RadiusX = 30,
                    RadiusY = 30
                }
            };
            // Path bindings without a source resolve against the cell's BindingContext, which is
            // the profile item.
            avatarImage.SetBinding(Image.SourceProperty, "Image");
            avatarImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("HeightRequest", source: avatarImage));

            var profileNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindResource("NormalLabel")
            };
            profileNameLabel.SetBinding(Label.TextProperty, "ProfileName");

            var tuningImage = new Image { Aspect = Aspect.AspectFit };
            tuningImage.SetBinding(VisualElement.IsVisibleProperty, "HasTuning");
            // The converter chooses a logo Style from the serial number; the image is shown only
            // when HasTuning is true.
            tuningImage.SetBinding(VisualElement.StyleProperty, new Binding("RegisteredTuningProduct.SerialNumber", converter: (IValueConverter)FindResource("TuningModuleTypeLogoFromSerialNumberConverter")));

            var xlrImage = new Image { Style = (Style)FindResource("XlrIcon") };
            xlrImage.SetBinding(VisualElement.IsVisibleProperty, "HasXlr");

            var rxImage = new Image { Style = (Style)FindResource("RxIcon") };
            rxImage.SetBinding(VisualElement.IsVisibleProperty, "HasRx");

            // Each icon's visibility follows its own flag, so only the modules the profile has
            // appear in the row.
            var moduleIcons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { tuningImage, xlrImage, rxImage }
            };

            var profileDetails = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Children = { profileNameLabel, moduleIcons }
            };

            // With height 80 and corner radius 40, the border becomes a pill shape; WidthRequest
            // 1000 with StartAndExpand lets it take the available row width.
            var carProfileFrame = new Frame
            {
                Margin = new Thickness(10, 0, 10, 0),
                Padding = new Thickness(1),
                BackgroundColor = Colors.Transparent,
                CornerRadius = 40,
                HasShadow = false,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 1000,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { avatarImage, profileDetails }
                }
            };
            // Black border in the light theme, gray in the dark theme.
            carProfileFrame.SetAppThemeColor(Frame.BorderColorProperty, Colors.Black, Colors.Gray);

            var deleteButton = new ImageButton { Style = (Style)FindResource("DeleteCarProfileButtonImage") };
            // source: this makes the path go through the page's BindingContext, so the command
            // comes from the page view model rather than the item; the parameter is the item's Id.
            deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.DeleteCarProfileCommand", source: this));
            deleteButton.SetBinding(ImageButton.CommandParameterProperty, "Id");
            // The inverted flag hides deletion while select-only mode is on.
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.SelectOnlyProfileMode", converter: (IValueConverter)FindResource("InverseBoolConverter"), source: this));

            var cellLayout = new StackLayout
            {
                BackgroundColor = Colors.Transparent,
                Orientation = StackOrientation.Horizontal,
                Children = { carProfileFrame, deleteButton }
            };
            cellLayout.SetBinding(VisualElement.OpacityProperty, CreateProfileStateBinding("MultipleOpacityConverter"));

            var cell = new ViewCell { View = cellLayout };
            // Enabled state comes from the same four inputs as the opacity, combined by a
            // different converter.
            cell.SetBinding(Cell.IsEnabledProperty, CreateProfileStateBinding("MultipleBoolInverterConverter"));
            return cell;
        }

        /// <summary>
        /// Combines the module flags of a profile and the selection mode of the page through the given converter.
        /// </summary>
        private MultiBinding CreateProfileStateBinding(string converterKey)
        {
            // The converter receives the values in this order: the three module flags of the item,
            // then the page's select-only mode. If the key is not found, Converter is null.
            return new MultiBinding
            {
                Converter = (IMultiValueConverter)FindResource(converterKey),
                Bindings =
                {
                    new Binding("HasTuning"),
                    new Binding("HasXlr"),
                    new Binding("HasRx"),
                    new Binding("BindingContext.SelectOnlyProfileMode", source: this)
                }
            };
        }

        /// <summary>
        /// Looks a resource up in the page resources first, then in the application resources.
        /// </summary>
        private object FindResource(string key)
        {
            // Page entries are checked first, so they shadow application entries that use the same
            // key.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            // Callers cast the result directly, so a missing key gives a null Style or converter
            // instead of an exception.
            return null;
        }
    }
}
