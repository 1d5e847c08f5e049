namespace TorlaNor.Views.Plus.Controls {
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using Microsoft.Maui.Controls.Xaml;
    using TorlaNor.Abstractions;
    using TorlaNor.Common.Maui.Controls;
    using TorlaNor.Common.Maui.Converters;
    using TorlaNor.Common.Maui.Gui;
    using TorlaNor.Common.Maui.Localization;

    public partial class DrivingModeLandscapeView : BaseOverlayView {

        private void InitializeComponent() {
            var driveModeToActiveImageConverter = new DriveModeToActiveImageConverter();
            var driveModeToBackgroundColorConverter = new DriveModeToBackgroundColorConverter();

            Resources = new ResourceDictionary
            {
                { "DriveModeToActiveImageConverter", driveModeToActiveImageConverter },
                { "DriveModeToBackgroundColorConverter", driveModeToBackgroundColorConverter }
            };
            BackgroundColor = Colors.Transparent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            var backgroundImage = new Image
            {
                Style = (Style)FindStaticResource("TertiaryBackgroundImageLandscape")
            };

            var secondaryBackground = new BoxView
            {
                Background = (Brush)FindStaticResource("VerticalPageGradient")
            };

            var gradientEndStop = new GradientStop { Offset = 1f };
            gradientEndStop.SetBinding(GradientStop.ColorProperty,
                new Binding("BindingContext.CurrentDriveMode", converter: driveModeToBackgroundColorConverter, source: this));
            var verticalGradient = new BoxView
            {
                Background = new LinearGradientBrush
                {
                    StartPoint = new Point(1, 0),
                    EndPoint = new Point(1, 1),
                    GradientStops =
                    {
                        new GradientStop { Offset = 0f, Color = Colors.Transparent },
                        gradientEndStop
                    }
                }
            };

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(8, GridUnitType.Star) }
                }
            };
            contentGrid.SetBinding(Layout.PaddingProperty,
                new Binding("SafePadding", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BaseOverlayView))));

            var topHeader = new TopHeader
            {
                Title = (string)((IMarkupExtension)new TranslateExtension { Text = "DriveModeTitle" }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(topHeader, 0);
            topHeader.SetOnAppTheme<object>(TopHeader.ControlColorProperty, FindStaticResource("DefaultAppColor"), FindStaticResource("PrimaryWhite"));
            topHeader.SetBinding(TopHeader.InfoCommandProperty, "InfoCommand");
            topHeader.SetValue(TopHeader.IsLogoVisibleProperty, true);
            topHeader.SetValue(TopHeader.LogoImageSourceProperty, "title_logo.png");
            topHeader.SetValue(TopHeader.MenuTypeProperty, MenuType.Hamburger);
            topHeader.SetBinding(TopHeader.OpenMenuCommandProperty, "OpenMenuCommand");
            topHeader.SetBinding(TopHeader.SubTitleProperty, "CarDescription");

            var drivingModeStackGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.3, GridUnitType.Star) }
                }
            };
            Grid.SetRow(drivingModeStackGrid, 1);

            var driveModeButtonsGrid = new Grid
            {
                Padding = new Thickness(10),
                BackgroundColor = Colors.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var raceOverlay = CreateDriveModeImage(0, LayoutOptions.End);
            raceOverlay.Source = "btn_race_overlay";
            AddDriveModeTrigger(raceOverlay, DriveMode.Race, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Show));
            AddDriveModeTrigger(raceOverlay, DriveMode.Sport, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(raceOverlay, DriveMode.Eco, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(raceOverlay, DriveMode.Standard, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(raceOverlay, DriveMode.Off, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            driveModeButtonsGrid.Children.Add(raceOverlay);

            var raceButton = CreateDriveModeImage(0, LayoutOptions.End);
            raceButton.SetBinding(Image.SourceProperty,
                new Binding("CurrentDriveMode", converter: driveModeToActiveImageConverter, converterParameter: "Race|btn_race"));
            raceButton.GestureRecognizers.Add(CreateDriveModeTap(DriveMode.Race));
            AddDriveModeTrigger(raceButton, DriveMode.Race, ButtonAction(AnimationButtonTrigger.AnimationAction.Show));
            AddDriveModeTrigger(raceButton, DriveMode.Sport, ButtonAction(AnimationButtonTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(raceButton, DriveMode.Eco, ButtonAction(AnimationButtonTrigger.AnimationAction.Hide));
            driveModeButtonsGrid.Children.Add(raceButton);

            var sportOverlay = CreateDriveModeImage(1, LayoutOptions.Center);
            sportOverlay.Source = "btn_sport_overlay";
            AddDriveModeTrigger(sportOverlay, DriveMode.Sport, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Show));
            AddDriveModeTrigger(sportOverlay, DriveMode.Race, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(sportOverlay, DriveMode.Eco, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(sportOverlay, DriveMode.Standard, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(sportOverlay, DriveMode.Off, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            driveModeButtonsGrid.Children.Add(sportOverlay);

            var sportButton = CreateDriveModeImage(1, LayoutOptions.Center);
            sportButton.SetBinding(Image.SourceProperty,
                new Binding("CurrentDriveMode", converter: driveModeToActiveImageConverter, converterParameter: "Sport|btn_sport"));
            sportButton.GestureRecognizers.Add(CreateDriveModeTap(DriveMode.Sport));
            AddDriveModeTrigger(sportButton, DriveMode.Sport, ButtonAction(AnimationButtonTrigger.AnimationAction.Show));
            AddDriveModeTrigger(sportButton, DriveMode.Race, ButtonAction(AnimationButtonTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(sportButton, DriveMode.Eco, ButtonAction(AnimationButtonTrigger.AnimationAction.Hide));
            driveModeButtonsGrid.Children.Add(sportButton);

            var ecoOverlay = CreateDriveModeImage(2, LayoutOptions.Start);
            ecoOverlay.Source = "btn_eco_overlay";
            AddDriveModeTrigger(ecoOverlay, DriveMode.Eco, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Show));
            AddDriveModeTrigger(ecoOverlay, DriveMode.Sport, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(ecoOverlay, DriveMode.Race, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(ecoOverlay, DriveMode.Standard, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(ecoOverlay, DriveMode.Off, OverlayAction(AnimationButtonOverlayTrigger.AnimationAction.Hide));
            driveModeButtonsGrid.Children.Add(ecoOverlay);

            var ecoButton = CreateDriveModeImage(2, LayoutOptions.Start);
            ecoButton.SetBinding(Image.SourceProperty,
                new Binding("CurrentDriveMode", converter: driveModeToActiveImageConverter, converterParameter: "Eco|btn_eco"));
            ecoButton.GestureRecognizers.Add(CreateDriveModeTap(DriveMode.Eco));
            AddDriveModeTrigger(ecoButton, DriveMode.Eco, ButtonAction(AnimationButtonTrigger.AnimationAction.Show));
            AddDriveModeTrigger(ecoButton, DriveMode.Race, ButtonAction(AnimationButtonTrigger.AnimationAction.Hide));
            AddDriveModeTrigger(ecoButton, DriveMode.Sport, ButtonAction(AnimationButtonTrigger.AnimationAction.Hide));
            driveModeButtonsGrid.Children.Add(ecoButton);

            drivingModeStackGrid.Children.Add(driveModeButtonsGrid);

            var bottomGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(bottomGrid, 1);

            var demoImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Style = (Style)FindStaticResource("DemoImage"),
                VerticalOptions = LayoutOptions.Center
            };
            demoImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsInDemoMode"),
                Value = "True",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            demoImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsInDemoMode"),
                Value = "False",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            bottomGrid.Children.Add(demoImage);

            var actionButtonsGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetColumn(actionButtonsGrid, 1);

            var switchOffButton = CreateCircleButton(0, "on_off.png", "SwitchOffCommand", Colors.Gray);
            actionButtonsGrid.Children.Add(switchOffButton);

            var fineTuningButton = CreateCircleButton(1, "settings1.png", "GoToFineTuningCommand", Colors.Gray);
            actionButtonsGrid.Children.Add(fineTuningButton);

            var tabLimiter = CreateCircleButton(2, "limiter.png", "LimiterSwitchCommand", Colors.Gray);
            tabLimiter.SetBinding(VisualElement.IsVisibleProperty, "LimiterEnabled");
            actionButtonsGrid.Children.Add(tabLimiter);

            var tabAntiTheft = CreateCircleButton(3, "anti_theft.png", "AntiTheftCommand", Colors.Blue);
            tabAntiTheft.SetBinding(VisualElement.IsVisibleProperty, "AntiTheftEnabled");
            actionButtonsGrid.Children.Add(tabAntiTheft);

            bottomGrid.Children.Add(actionButtonsGrid);
            drivingModeStackGrid.Children.Add(bottomGrid);

            contentGrid.Children.Add(topHeader);
            contentGrid.Children.Add(drivingModeStackGrid);

            var rootGrid = new Grid();
            rootGrid.Children.Add(backgroundImage);
            rootGrid.Children.Add(secondaryBackground);
            rootGrid.Children.Add(verticalGradient);
            rootGrid.Children.Add(contentGrid);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("DrivingModeLayoutLandscapeView", this);
            if (StyleId == null) {
                StyleId = "DrivingModeLayoutLandscapeView";
            }
            nameScope.RegisterName("TabLimiter", tabLimiter);
            if (tabLimiter.StyleId == null) {
                tabLimiter.StyleId = "TabLimiter";
            }
            nameScope.RegisterName("TabAntiTheft", tabAntiTheft);
            if (tabAntiTheft.StyleId == null) {
                tabAntiTheft.StyleId = "TabAntiTheft";
            }
            DrivingModeLayoutLandscapeView = this;
            TabLimiter = tabLimiter;
            TabAntiTheft = tabAntiTheft;

            SetValue(ContentView.ContentProperty, rootGrid);
        }

        private object FindStaticResource(string key) {
            if (Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static Image CreateDriveModeImage(int column, LayoutOptions horizontalOptions) {
            var image = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(image, column);
            image.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
            return image;
        }

        private static TapGestureRecognizer CreateDriveModeTap(DriveMode mode) {
            var tap = new TapGestureRecognizer { CommandParameter = mode };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeDriveModeCommand");
            return tap;
        }

        private static TriggerAction OverlayAction(AnimationButtonOverlayTrigger.AnimationAction action) {
            return new AnimationButtonOverlayTrigger { Action = action };
        }

        private static TriggerAction ButtonAction(AnimationButtonTrigger.AnimationAction action) {
            return new AnimationButtonTrigger { Action = action };
        }

        private static void AddDriveModeTrigger(Image image, DriveMode mode, TriggerAction action) {
            var trigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("CurrentDriveMode"),
                Value = mode
            };
            trigger.EnterActions.Add(action);
            image.Triggers.Add(trigger);
        }

        private CircleButton CreateCircleButton(int column, string iconSource, string tapCommandPath, Color tintColor) {
            var button = new CircleButton
            {
                BackgroundColor = (Color)FindStaticResource("PrimaryWhite"),
                HeightRequest = 70
            };
            Grid.SetColumn(button, column);
            button.SetValue(CircleButton.IconSourceProperty, (ImageSource)iconSource);
            button.SetBinding(CircleButton.TapCommandProperty, tapCommandPath);
            button.SetValue(CircleButton.TintColorProperty, tintColor);
            return button;
        }
    }
}
