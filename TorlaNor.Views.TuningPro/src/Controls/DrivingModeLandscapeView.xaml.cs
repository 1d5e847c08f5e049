/*
 * Builds a landscape drive-mode overlay in code: layered backgrounds, a header and logo, three
 * drive-mode columns and a row of action buttons. Most controls bind by property name to the
 * inherited BindingContext, such as IsBusy, CurrentDriveMode and the command properties. Static
 * helpers build each mode column from an overlay image and a tappable image. Data triggers on both
 * start or stop animations when CurrentDriveMode matches a given value.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Abstractions;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.Views.TuningPro.Converters;
using ImageButton = Microsoft.Maui.Controls.ImageButton;

namespace TorlaNor.Views.TuningPro.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivingModeLandscapeView : BaseOverlayView
    {
        /// <summary>
        /// Code-behind for the landscape driving-mode overlay; layout and bindings are built in
        /// code by InitializeComponent.
        /// </summary>
        public DrivingModeLandscapeView()
        {
            // Must run first so the overlay's elements exist before any use.
            InitializeComponent();
        }

        /// <summary>
        /// Set by InitializeComponent; the view refers to itself under this name.
        /// </summary>
        private DrivingModeLandscapeView DrivingModeLayoutLandscapeView;

        /// <summary>
        /// Outer rows split 2:1:8, so the header takes 2/11 of the height. Content rows 0.6:0.3
        /// give the modes 2/3 and the actions 1/3. The action buttons sit in columns 1–3 of five
        /// equal columns.
        /// </summary>
        private void InitializeComponent()
        {
            var driveModeToActiveImageConverter = new DriveModeToActiveImageConverter();
            var driveModeToBackgroundColorConverter = new DriveModeToBackgroundColorConverter();
            var resellerImageConverter = new ResellerImageConverter();
            var driveModeResellerToActiveImageConverter = new DriveModeResellerToActiveImageConverter();

            DrivingModeLayoutLandscapeView = this;
            Resources = new ResourceDictionary
            {
                { "DriveModeToActiveImageConverter", driveModeToActiveImageConverter },
                { "DriveModeToBackgroundColorConverter", driveModeToBackgroundColorConverter },
                { "ResellerImageConverter", resellerImageConverter },
                { "DriveModeResellerToActiveImageConverter", driveModeResellerToActiveImageConverter }
            };
            BackgroundColor = Colors.Transparent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            var rootGrid = new Grid();

            var backgroundImage = new Image
            {
                Style = (Style)Application.Current.Resources["TertiaryBackgroundImageLandscape"]
            };
            rootGrid.Children.Add(backgroundImage);

            var pageGradient = new BoxView
            {
                Background = (Brush)Application.Current.Resources["VerticalPageGradientLight"]
            };
            rootGrid.Children.Add(pageGradient);

            var driveModeGradient = new LinearGradientBrush
            {
                StartPoint = new Point(1, 0),
                EndPoint = new Point(1, 1)
            };
            driveModeGradient.GradientStops.Add(new GradientStop { Offset = 0f, Color = Colors.Transparent });
            var driveModeStop = new GradientStop { Offset = 1f };
            driveModeStop.SetBinding(GradientStop.ColorProperty,
                new Binding("BindingContext.CurrentDriveMode", converter: driveModeToBackgroundColorConverter, source: this));
            driveModeGradient.GradientStops.Add(driveModeStop);
            var driveModeBox = new BoxView { Background = driveModeGradient };
            rootGrid.Children.Add(driveModeBox);

            var layoutGrid = new Grid();
            layoutGrid.SetBinding(Microsoft.Maui.Controls.Layout.PaddingProperty,
                new Binding("SafePadding", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BaseOverlayView))));
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Star) });

            var topHeader = new TopHeader
            {
                Title = Translate("DriveModeTitle"),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(topHeader, 0);
            topHeader.SetBinding(TopHeader.InfoCommandProperty, new Binding("InfoCommand"));
            topHeader.SetValue(TopHeader.IsLogoVisibleProperty, true);
            topHeader.SetValue(TopHeader.MenuTypeProperty, MenuType.Menu);
            topHeader.SetBinding(TopHeader.OpenMenuCommandProperty, new Binding("OpenMenuCommand"));
            topHeader.SetBinding(TopHeader.SubTitleProperty, new Binding("CarDescription"));
            layoutGrid.Children.Add(topHeader);

            var logoImage = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 5, 10, 0),
                Style = (Style)Application.Current.Resources["DemoImage"],
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(logoImage, 1);
            logoImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsInDemoMode"),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new Binding("LogoImageIdentifier", converter: resellerImageConverter, converterParameter: "demo_sign")
                    }
                }
            });
            logoImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsInDemoMode"),
                Value = "False",
                Setters =
                {
                    new Setter
                    {
                        Property = Image.SourceProperty,
                        Value = new Binding("LogoImageIdentifier", converter: resellerImageConverter, converterParameter: "title_black")
                    }
                }
            });
            layoutGrid.Children.Add(logoImage);

            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentGrid, 2);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.3, GridUnitType.Star) });

            var driveModeGrid = new Grid
            {
                Padding = new Thickness(10),
                BackgroundColor = Colors.Transparent
            };
            driveModeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            driveModeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            driveModeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var raceOverlay = CreateOverlayImage(0, LayoutOptions.End, "btn_race_overlay");
            raceOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Race, new AnimationButtonOverlayTrigger { Action = AnimationAction.Start }));
            raceOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Sport, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            raceOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Eco, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            raceOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Off, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            raceOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Unknown, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            driveModeGrid.Children.Add(raceOverlay);

            var raceButton = CreateDriveModeButton(0, LayoutOptions.End, "Race|btn_race", DriveMode.Race, driveModeResellerToActiveImageConverter);
            raceButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Race, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Start }));
            raceButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Sport, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Stop }));
            raceButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Eco, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Stop }));
            driveModeGrid.Children.Add(raceButton);

            var sportOverlay = CreateOverlayImage(1, LayoutOptions.Center, "btn_sport_overlay");
            sportOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Sport, new AnimationButtonOverlayTrigger { Action = AnimationAction.Start }));
            sportOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Race, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            sportOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Eco, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            sportOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Off, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            sportOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Unknown, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            driveModeGrid.Children.Add(sportOverlay);

            var sportButton = CreateDriveModeButton(1, LayoutOptions.Center, "Sport|btn_sport", DriveMode.Sport, driveModeResellerToActiveImageConverter);
            sportButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Sport, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Start }));
            sportButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Race, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Stop }));
            sportButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Eco, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Stop }));
            driveModeGrid.Children.Add(sportButton);

            var ecoOverlay = CreateOverlayImage(2, LayoutOptions.Start, "btn_eco_overlay");
            ecoOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Eco, new AnimationButtonOverlayTrigger { Action = AnimationAction.Start }));
            ecoOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Sport, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            ecoOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Race, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            ecoOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Off, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            ecoOverlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Unknown, new AnimationButtonOverlayTrigger { Action = AnimationAction.Stop }));
            driveModeGrid.Children.Add(ecoOverlay);

            var ecoButton = CreateDriveModeButton(2, LayoutOptions.Start, "Eco|btn_eco", DriveMode.Eco, driveModeResellerToActiveImageConverter);
            ecoButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Eco, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Start }));
            ecoButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Race, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Stop }));
            ecoButton.Triggers.Add(CreateDriveModeTrigger(DriveMode.Sport, new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.Stop }));
            driveModeGrid.Children.Add(ecoButton);

            contentGrid.Children.Add(driveModeGrid);

            var actionsGrid = new Grid();
            Grid.SetRow(actionsGrid, 1);
            for (int column = 0; column < 5; column++)
            {
                actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            var switchOffButton = new CircleButton
            {
                BackgroundColor = (Color)Application.Current.Resources["PrimaryWhite"],
                HeightRequest = 70
            };
            Grid.SetColumn(switchOffButton, 1);
            switchOffButton.SetValue(CircleButton.IconSourceProperty, ImageSource.FromFile("on_off.png"));
            switchOffButton.SetBinding(CircleButton.TapCommandProperty, new Binding("SwitchOffCommand"));
            switchOffButton.SetValue(CircleButton.TintColorProperty, Colors.Gray);
            actionsGrid.Children.Add(switchOffButton);

            var fineTuningButton = new CircleButton
            {
                BackgroundColor = (Color)Application.Current.Resources["PrimaryWhite"],
                HeightRequest = 70
            };
            Grid.SetColumn(fineTuningButton, 2);
            fineTuningButton.SetValue(CircleButton.IconSourceProperty, ImageSource.FromFile("settings1.png"));
            fineTuningButton.SetBinding(CircleButton.TapCommandProperty, new Binding("GoToFineTuningCommand"));
            fineTuningButton.SetValue(CircleButton.TintColorProperty, Colors.Gray);
            actionsGrid.Children.Add(fineTuningButton);

            var switchCarGrid = new Grid();
            Grid.SetColumn(switchCarGrid, 3);
            switchCarGrid.SetBinding(IsVisibleProperty, new Binding("CanSwitchProfiles"));

            var switchCarButton = new ImageButton
            {
                Margin = new Thickness(7),
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("switch_car.png"),
                Style = (Style)Application.Current.Resources["DefaultImageButtonStyle"],
                VerticalOptions = LayoutOptions.Center
            };
            switchCarButton.SetBinding(ImageButton.CommandProperty, new Binding("SwitchCarCommand"));
            switchCarButton.SetBinding(InputTransparentProperty, new Binding("IsBusy"));
            switchCarGrid.Children.Add(switchCarButton);

            var switchCarLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                InputTransparent = true,
                Text = Translate("SwitchCar"),
                TextColor = Colors.White,
                TextTransform = TextTransform.Uppercase,
                VerticalOptions = LayoutOptions.Center
            };
            switchCarGrid.Children.Add(switchCarLabel);

            actionsGrid.Children.Add(switchCarGrid);
            contentGrid.Children.Add(actionsGrid);
            layoutGrid.Children.Add(contentGrid);
            rootGrid.Children.Add(layoutGrid);

            Content = rootGrid;
        }

        private static Image CreateOverlayImage(int column, LayoutOptions horizontalOptions, string source)
        {
            var image = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = horizontalOptions,
                Source = ImageSource.FromFile(source),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(image, column);
            // While IsBusy is true, taps pass through the image instead of reaching it.
            image.SetBinding(InputTransparentProperty, new Binding("IsBusy"));
            return image;
        }

        private static Image CreateDriveModeButton(int column, LayoutOptions horizontalOptions, string converterParameter, DriveMode driveMode, IMultiValueConverter converter)
        {
            var image = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(image, column);
            image.SetBinding(InputTransparentProperty, new Binding("IsBusy"));
            // The converter receives ResellerIdentifier and CurrentDriveMode plus a parameter such
            // as "Race|btn_race", so the image updates when either value changes.
            image.SetBinding(Image.SourceProperty, new MultiBinding
            {
                Converter = converter,
                ConverterParameter = converterParameter,
                Bindings =
                {
                    new Binding("ResellerIdentifier"),
                    new Binding("CurrentDriveMode")
                }
            });

            // The boxed DriveMode value is what ChangeDriveModeCommand receives on tap.
            var tapGesture = new TapGestureRecognizer { CommandParameter = driveMode };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ChangeDriveModeCommand"));
            image.GestureRecognizers.Add(tapGesture);
            return image;
        }

        /// <summary>
        /// Only EnterActions are set, so the action runs when CurrentDriveMode becomes driveMode
        /// and nothing runs when it leaves that value.
        /// </summary>
        private static DataTrigger CreateDriveModeTrigger(DriveMode driveMode, TriggerAction action)
        {
            var trigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("CurrentDriveMode"),
                Value = driveMode
            };
            trigger.EnterActions.Add(action);
            return trigger;
        }

        private static string Translate(string key)
        {
            // Resolves the localized text for the key outside XAML by calling ProvideValue with a
            // null service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
