/*
 * Builds the driving-mode overlay's whole visual tree in code instead of XAML. The root grid
 * stacks, from back to front, a background image, a page gradient, a gradient coloured by the
 * current drive mode, the main content, and a switch-car layer. Each drive-mode cell binds to
 * CurrentDriveMode, and data triggers play animations on that cell's overlay and button images
 * when the mode changes. A row of circle buttons sits below the cells, and the columns of the
 * optional buttons follow each button's visibility. Resources are looked up in the view first and
 * then in the application.
 */
using System;
using TorlaNor.Abstractions;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Common.Maui.Gui;
using TorlaNor.Common.Maui.Localization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TorlaNor.Views.Plus.Controls
{
    public partial class DrivingModeView : BaseOverlayView
    {
        /// <summary>
        /// The converters go into Resources before any lookup, and the grid rows and columns are
        /// set on each child before it is added. Children added later to rootGrid are drawn on top.
        /// The switch-car layer is input transparent but does not cascade this, so taps pass
        /// through empty areas while its button stays tappable. Its grid is placed at x = width −
        /// 120 and y = height × 0.3, so a 400×800 parent puts it at (280, 240).
        /// </summary>
        private void InitializeComponent()
        {
            var driveModeToActiveImageConverter = new DriveModeToActiveImageConverter();
            var driveModeToBackgroundColorConverter = new DriveModeToBackgroundColorConverter();
            var boolToStarWidthUnitConverter = new BoolToStarWidthUnitConverter();
            var onOffStatusToColorConverter = new OnOffStatusToColorConverter();

            Resources = new ResourceDictionary
            {
                { "DriveModeToActiveImageConverter", driveModeToActiveImageConverter },
                { "DriveModeToBackgroundColorConverter", driveModeToBackgroundColorConverter },
                { "BoolToStarWidthUnitConverter", boolToStarWidthUnitConverter },
                { "OnOffStatusToColorConverter", onOffStatusToColorConverter }
            };

            BackgroundColor = Colors.Transparent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            var backgroundImage = new Image { Style = (Style)LookupResource("TertiaryBackgroundImage") };

            var pageGradient = new BoxView();
            pageGradient.SetDynamicResource(VisualElement.BackgroundProperty, "VerticalPageGradient");

            var modeColorStop = new GradientStop { Offset = 1f };
            modeColorStop.SetBinding(GradientStop.ColorProperty, new Binding("CurrentDriveMode", converter: driveModeToBackgroundColorConverter));
            var modeGradient = new BoxView
            {
                Background = new LinearGradientBrush
                {
                    StartPoint = new Point(1, 0),
                    EndPoint = new Point(1, 1),
                    GradientStops =
                    {
                        new GradientStop { Offset = 0f, Color = Colors.Transparent },
                        modeColorStop
                    }
                }
            };

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(9, GridUnitType.Star) }
                }
            };
            mainGrid.SetBinding(Layout.PaddingProperty, new Binding("SafePadding",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(BaseOverlayView))));

            var header = new TopHeader { Title = Translate("DriveModeTitle") };
            Grid.SetRow(header, 0);
            header.SetOnAppTheme<object>(TopHeader.ControlColorProperty, LookupResource("DefaultAppColor"), LookupResource("PrimaryWhite"));
            header.SetBinding(TopHeader.InfoCommandProperty, "InfoCommand");
            header.SetBinding(TopHeader.OpenMenuCommandProperty, "OpenMenuCommand");
            header.SetBinding(TopHeader.SubTitleProperty, "CarDescription");
            mainGrid.Children.Add(header);

            var contentGrid = new Grid { Margin = new Thickness(15) };
            Grid.SetRow(contentGrid, 1);

            var modesGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(3, GridUnitType.Star) }
                }
            };

            var demoImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Style = (Style)LookupResource("DemoImage"),
                VerticalOptions = LayoutOptions.Start
            };
            demoImage.Triggers.Add(CreateVisibilityTrigger(typeof(Image), "IsInDemoMode", "True", true));
            demoImage.Triggers.Add(CreateVisibilityTrigger(typeof(Image), "IsInDemoMode", "False", false));
            modesGrid.Children.Add(demoImage);

            modesGrid.Children.Add(CreateDriveModeCell(0, DriveMode.Race, new[] { DriveMode.Sport, DriveMode.Eco },
                "btn_race_overlay", "Race|btn_race", LayoutOptions.Center, driveModeToActiveImageConverter));
            modesGrid.Children.Add(CreateDriveModeCell(1, DriveMode.Sport, new[] { DriveMode.Eco, DriveMode.Race },
                "btn_sport_overlay", "Sport|btn_sport", LayoutOptions.CenterAndExpand, driveModeToActiveImageConverter));
            modesGrid.Children.Add(CreateDriveModeCell(2, DriveMode.Eco, new[] { DriveMode.Sport, DriveMode.Race },
                "btn_eco_overlay", "Eco|btn_eco", LayoutOptions.CenterAndExpand, driveModeToActiveImageConverter));

            var controlsGrid = new Grid { RowSpacing = 0 };
            Grid.SetRow(controlsGrid, 3);

            var switchOffButton = CreateCircleButton(0, "on_off.png", "SwitchOffCommand");
            switchOffButton.BackgroundColor = (Color)LookupResource("PrimaryWhite");
            switchOffButton.SetValue(CircleButton.TintColorProperty, Colors.Gray);

            var fineTuningButton = CreateCircleButton(1, "settings1.png", "GoToFineTuningCommand");
            fineTuningButton.BackgroundColor = (Color)LookupResource("PrimaryWhite");
            fineTuningButton.SetValue(CircleButton.TintColorProperty, Colors.Gray);

            var tabLimiter = CreateCircleButton(2, "limiter.png", "LimiterSwitchCommand");
            tabLimiter.SetBinding(CircleButton.BackgroundColorProperty, new Binding("LimiterOn",
                converter: onOffStatusToColorConverter, converterParameter: "LimiterOnColor|PrimaryWhite"));
            tabLimiter.SetBinding(VisualElement.IsVisibleProperty, "LimiterEnabled");
            tabLimiter.SetValue(CircleButton.TintColorProperty, Colors.Gray);

            var tabValet = CreateCircleButton(3, "valet.png", "ValetCommand");
            tabValet.SetBinding(CircleButton.BackgroundColorProperty, new Binding("ValetOn",
                converter: onOffStatusToColorConverter, converterParameter: "ValetOnColor|PrimaryWhite"));
            tabValet.SetBinding(VisualElement.IsVisibleProperty, "ValetEnabled");
            tabValet.SetValue(CircleButton.TintColorProperty, Colors.Gray);

            var tabAntiTheft = CreateCircleButton(4, "anti_theft.png", "AntiTheftCommand");
            tabAntiTheft.BackgroundColor = (Color)LookupResource("PrimaryWhite");
            tabAntiTheft.SetBinding(VisualElement.IsVisibleProperty, "AntiTheftEnabled");
            tabAntiTheft.SetBinding(CircleButton.TintColorProperty, new Binding("AntiTheftOn",
                converter: onOffStatusToColorConverter, converterParameter: "AntiTheftOnColor|AntiTheftOffColor"));

            TabLimiter = tabLimiter;
            TabValet = tabValet;
            TabAntiTheft = tabAntiTheft;

            controlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            controlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            controlsGrid.ColumnDefinitions.Add(CreateVisibilityColumn(tabLimiter, boolToStarWidthUnitConverter));
            controlsGrid.ColumnDefinitions.Add(CreateVisibilityColumn(tabValet, boolToStarWidthUnitConverter));
            controlsGrid.ColumnDefinitions.Add(CreateVisibilityColumn(tabAntiTheft, boolToStarWidthUnitConverter));

            controlsGrid.Children.Add(switchOffButton);
            controlsGrid.Children.Add(fineTuningButton);
            controlsGrid.Children.Add(tabLimiter);
            controlsGrid.Children.Add(tabValet);
            controlsGrid.Children.Add(tabAntiTheft);

            modesGrid.Children.Add(controlsGrid);
            contentGrid.Children.Add(modesGrid);
            mainGrid.Children.Add(contentGrid);

            var switchCarLayout = new RelativeLayout
            {
                CascadeInputTransparent = false,
                InputTransparent = true,
                IsVisible = false
            };
            switchCarLayout.Triggers.Add(CreateVisibilityTrigger(typeof(RelativeLayout), "CanSwitchProfiles", "True", true));

            var switchCarGrid = new Grid();

            var switchCarButton = new ImageButton
            {
                CornerRadius = 40,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.End,
                Source = "switch_car.png",
                VerticalOptions = LayoutOptions.Center
            };
            switchCarButton.SetBinding(ImageButton.CommandProperty, "SwitchCarCommand");
            switchCarButton.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
            switchCarGrid.Children.Add(switchCarButton);

            var switchCarLabel = new Label
            {
                Padding = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                InputTransparent = true,
                Text = Translate("SwitchCar"),
                TextColor = Colors.White,
                TextTransform = TextTransform.Uppercase,
                VerticalOptions = LayoutOptions.Center
            };
            switchCarGrid.Children.Add(switchCarLabel);

            switchCarLayout.Children.Add(switchCarGrid,
                Constraint.RelativeToParent(parent => parent.Width - 120),
                Constraint.RelativeToParent(parent => parent.Height * 0.3));

            var rootGrid = new Grid();
            rootGrid.Children.Add(backgroundImage);
            rootGrid.Children.Add(pageGradient);
            rootGrid.Children.Add(modeGradient);
            rootGrid.Children.Add(mainGrid);
            rootGrid.Children.Add(switchCarLayout);

            Content = rootGrid;
        }

        /// <summary>
        /// Builds one mode row from two stacked images: an overlay and a tappable button that sends
        /// mode to ChangeDriveModeCommand. otherModes should list every other selectable mode so
        /// that both images animate out when the selection moves away. For example, switching from
        /// Race to Sport fires AnimateOut on both of the Race cell's images.
        /// </summary>
        private Grid CreateDriveModeCell(int row, DriveMode mode, DriveMode[] otherModes, string overlaySource,
            string converterParameter, LayoutOptions imageOptions, IValueConverter activeImageConverter)
        {
            var cell = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(cell, row);

            var overlay = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                Source = overlaySource,
                VerticalOptions = LayoutOptions.Center
            };
            overlay.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
            overlay.Triggers.Add(CreateDriveModeTrigger(mode,
                new AnimationButtonOverlayTrigger { Action = AnimationButtonOverlayTrigger.AnimationAction.AnimateIn }));
            foreach (var otherMode in otherModes)
            {
                overlay.Triggers.Add(CreateDriveModeTrigger(otherMode,
                    new AnimationButtonOverlayTrigger { Action = AnimationButtonOverlayTrigger.AnimationAction.AnimateOut }));
            }
            // Only the overlay hides for Auto; the button has no Auto trigger.
            overlay.Triggers.Add(CreateDriveModeTrigger(DriveMode.Auto,
                new AnimationButtonOverlayTrigger { Action = AnimationButtonOverlayTrigger.AnimationAction.AnimateOut }));
            cell.Children.Add(overlay);

            var button = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = imageOptions,
                VerticalOptions = imageOptions
            };
            button.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
            // The parameter, such as "Race|btn_race", tells the converter which mode and image
            // this cell stands for.
            button.SetBinding(Image.SourceProperty, new Binding("CurrentDriveMode",
                converter: activeImageConverter, converterParameter: converterParameter));

            var tap = new TapGestureRecognizer { CommandParameter = mode };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeDriveModeCommand");
            button.GestureRecognizers.Add(tap);

            button.Triggers.Add(CreateDriveModeTrigger(mode,
                new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.AnimateIn }));
            foreach (var otherMode in otherModes)
            {
                button.Triggers.Add(CreateDriveModeTrigger(otherMode,
                    new AnimationButtonTrigger { Action = AnimationButtonTrigger.AnimationAction.AnimateOut }));
            }
            cell.Children.Add(button);

            return cell;
        }

        private static CircleButton CreateCircleButton(int column, string iconSource, string tapCommandPath)
        {
            var button = new CircleButton { HeightRequest = 70 };
            Grid.SetColumn(button, column);
            button.SetValue(CircleButton.IconSourceProperty, ImageSource.FromFile(iconSource));
            button.SetBinding(CircleButton.TapCommandProperty, tapCommandPath);
            return button;
        }

        private static ColumnDefinition CreateVisibilityColumn(View source, IValueConverter converter)
        {
            var column = new ColumnDefinition();
            // The converter turns the button's IsVisible into this column's width.
            column.SetBinding(ColumnDefinition.WidthProperty, new Binding("IsVisible", converter: converter, source: source));
            return column;
        }

        private static DataTrigger CreateDriveModeTrigger(DriveMode mode, TriggerAction action)
        {
            var trigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("CurrentDriveMode"),
                Value = mode
            };
            // EnterActions run each time the bound CurrentDriveMode becomes equal to mode.
            trigger.EnterActions.Add(action);
            return trigger;
        }

        private static DataTrigger CreateVisibilityTrigger(Type targetType, string path, string value, bool isVisible)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            // The setter applies only while the bound value matches; it does not set a value back
            // once they differ.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        private object LookupResource(string key)
        {
            // View-level resources take precedence over application resources that share the same
            // key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with no service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
