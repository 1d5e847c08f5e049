/*
 * Builds an OBD error-detection screen in code and links its controls to view-model members
 * through string binding paths such as IsBusy, NoOfErrorsDetected and several commands, which
 * resolve against the inherited BindingContext. InitializeComponent creates a portrait and a
 * landscape layout, stores both in the page's resource dictionary and shows the portrait one. Each
 * layout calls small factory helpers that return a new control on every call, so no view is shared
 * between the two layouts. Styles and colors come through GetResource, which checks the page
 * dictionary before the application's, and user-facing text comes through Translate.
 */
using TorlaNor.Common.Maui.Gui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using TorlaNor.Common.Maui.Controls;
using TorlaNor.Common.Maui.Localization;
using TorlaNor.ViewModels;
using CommunityToolkit.Maui.Behaviors;
using ImageButton = Microsoft.Maui.Controls.ImageButton;

namespace TorlaNor.Views.Plus.Obd
{
  [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
  public partial class ErrorDetectionPage : BaseContentPage
  {
    /// <summary>
    /// Layout is built in code by InitializeComponent; common behaviour comes from BaseContentPage.
    /// </summary>
    public ErrorDetectionPage()
    {
      // Builds the layout; nothing is shown before this call.
      InitializeComponent();
    }

    /// <summary>
    /// Resources is replaced with an empty dictionary before the templates are built, so every
    /// style lookup made while building them falls through to the application resources. Both
    /// templates are built here, and PortraitTemplate becomes Content inside a ContentView.
    /// </summary>
    private void InitializeComponent()
    {
        Resources = new ResourceDictionary();
        Resources.Add("PortraitTemplate", CreatePortraitTemplate());
        Resources.Add("LandscapeTemplate", CreateLandscapeTemplate());

        this.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)GetResource("PageBackgroundLight"), (Color)GetResource("PageBackgroundDark"));
        Content = new ContentView { Content = (View)GetResource("PortraitTemplate") };
    }

    /// <summary>
    /// Row 0 holds the header from AddBackground. Row 1 holds a scrolling column with the error
    /// count, the action buttons and the support link.
    /// </summary>
    private Grid CreatePortraitTemplate()
    {
        var grid = new Grid();
        // While IsBusy is true the whole layout ignores touches, in addition to the per-control
        // IsBusy bindings.
        grid.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
        // Star weights 1 and 9 give the header row 10% of the height and the content row 90%.
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(9, GridUnitType.Star) });
        AddBackground(grid);

        var content = new StackLayout
        {
            Padding = new Thickness(40, 10),
            Spacing = 20,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };

        // The count label shares a cell with the attention image and is drawn over it. End
        // alignment with 15 bottom padding places the number near the foot of the 100-high grid.
        var headerGrid = new Grid { HeightRequest = 100 };
        headerGrid.Children.Add(CreateAttentionImage());
        var errorCountLabel = new Label
        {
            Padding = new Thickness(0, 0, 0, 15),
            Style = (Style)GetResource("TitleLabel"),
            VerticalOptions = LayoutOptions.End
        };
        errorCountLabel.SetBinding(Label.TextProperty, "NoOfErrorsDetected");
        headerGrid.Children.Add(errorCountLabel);
        content.Children.Add(headerGrid);

        content.Children.Add(new Label
        {
            Style = (Style)GetResource("NormalLabel"),
            Text = Translate("ErrorDetected")
        });
        content.Children.Add(CreateInfoButton());
        content.Children.Add(CreateButton("RepeatErrorCheckCommand", "DefaultButtonStyle", "RepeatErrorCheck"));
        content.Children.Add(CreateButton("GoToCaristaCommand", "CaristaDefaultButtonStyle", "GoToCarista"));
        content.Children.Add(CreateButton("IgnoreCommand", "TransparentButtonStyle", "Ignore"));
        // Fill stretches both support controls across the column, unlike the landscape row.
        content.Children.Add(CreateSupportButton(LayoutOptions.Fill));
        content.Children.Add(CreateSupportLabel(LayoutOptions.Fill));

        // Only row 1 scrolls, so the header stays fixed.
        var scrollView = new ScrollView { Content = content };
        Grid.SetRow(scrollView, 1);
        grid.Children.Add(scrollView);
        return grid;
    }

    /// <summary>
    /// Arranges the same controls for wide screens, with the summary in the left column and the
    /// actions in the right column, under the same header.
    /// </summary>
    private Grid CreateLandscapeTemplate()
    {
        var grid = new Grid();
        // Weights 1.2 and 8.8 sum to 10, which gives the header 12% of the height instead of the
        // 10% it gets in portrait.
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8.8, GridUnitType.Star) });
        AddBackground(grid);

        // summary sets no column and so lands in column 0.
        var columns = new Grid();
        columns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        columns.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var summary = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Spacing = 20,
            VerticalOptions = LayoutOptions.Center
        };

        var summaryGrid = new Grid();
        summaryGrid.Children.Add(CreateAttentionImage());
        var errorCountLabel = new Label
        {
            Margin = new Thickness(0, 12, 0, 0),
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = (Style)GetResource("TitleLabel"),
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        errorCountLabel.SetBinding(Label.TextProperty, "NoOfErrorsDetected");
        summaryGrid.Children.Add(errorCountLabel);
        summary.Children.Add(summaryGrid);

        summary.Children.Add(new Label
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Style = (Style)GetResource("NormalLabel"),
            Text = Translate("ErrorDetected"),
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center
        });

        // Pairs the info icon with an underlined caption. Both run ShowErrorInfoCommand, and the
        // label does so through the tap recognizer below.
        var sourcesRow = new StackLayout
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        sourcesRow.Children.Add(CreateInfoButton());
        var sourcesLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            Style = (Style)GetResource("NormalLabel"),
            Text = Translate("PossibleSourcesOfError"),
            TextDecorations = TextDecorations.Underline,
            VerticalOptions = LayoutOptions.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        var sourcesTap = new TapGestureRecognizer();
        sourcesTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowErrorInfoCommand");
        sourcesLabel.GestureRecognizers.Add(sourcesTap);
        sourcesRow.Children.Add(sourcesLabel);
        summary.Children.Add(sourcesRow);
        columns.Children.Add(summary);

        var actions = new StackLayout
        {
            Spacing = 30,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(actions, 1);
        actions.Children.Add(CreateButton("RepeatErrorCheckCommand", "DefaultButtonStyle", "RepeatErrorCheck"));
        actions.Children.Add(CreateButton("GoToCaristaCommand", "CaristaDefaultButtonStyle", "GoToCarista"));
        actions.Children.Add(CreateButton("IgnoreCommand", "TransparentButtonStyle", "Ignore"));

        // The button uses EndAndExpand and the label uses StartAndExpand, so they share the spare
        // width and meet in the middle of the row.
        var supportRow = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 20
        };
        supportRow.Children.Add(CreateSupportButton(LayoutOptions.EndAndExpand));
        supportRow.Children.Add(CreateSupportLabel(LayoutOptions.StartAndExpand));
        actions.Children.Add(supportRow);
        columns.Children.Add(actions);

        var scrollView = new ScrollView { Content = columns };
        Grid.SetRow(scrollView, 1);
        grid.Children.Add(scrollView);
        return grid;
    }

    /// <summary>
    /// Children added later draw on top, so the stack is the image, then the gradient, then the
    /// header.
    /// </summary>
    private void AddBackground(Grid grid)
    {
        var backgroundImage = new Image { Style = (Style)GetResource("PrimaryBackgroundImage") };
        // Spanning both rows keeps the background behind the header and the content.
        Grid.SetRowSpan(backgroundImage, 2);
        grid.Children.Add(backgroundImage);

        var gradient = new BoxView();
        Grid.SetRow(gradient, 0);
        Grid.SetRowSpan(gradient, 2);
        // Unlike the one-time GetResource lookups, a dynamic resource follows later replacement of
        // VerticalPageGradient.
        gradient.SetDynamicResource(VisualElement.BackgroundProperty, "VerticalPageGradient");
        grid.Children.Add(gradient);

        var header = new TopHeader();
        Grid.SetRow(header, 0);
        header.SetAppThemeColor(TopHeader.ControlColorProperty, (Color)GetResource("DefaultAppColor"), (Color)GetResource("PrimaryWhite"));
        header.SetBinding(TopHeader.GoBackCommandProperty, "GoBackCommand");
        grid.Children.Add(header);
    }

    /// <summary>
    /// The icon is tinted dark in the light theme and white in the dark theme. A new image and
    /// behavior are made on every call because each layout needs its own.
    /// </summary>
    private Image CreateAttentionImage()
    {
        var image = new Image { Source = "icn_attention.png" };
        var tint = new IconTintColorBehavior();
        tint.SetAppThemeColor(IconTintColorBehavior.TintColorProperty, (Color)GetResource("PrimaryDark"), (Color)GetResource("PrimaryWhite"));
        image.Behaviors.Add(tint);
        return image;
    }

    /// <summary>
    /// Unlike CreateButton and the support controls, this button binds no IsBusy.
    /// </summary>
    private ImageButton CreateInfoButton()
    {
        var button = new ImageButton
        {
            HeightRequest = 20,
            Style = (Style)GetResource("InfoButton")
        };
        button.SetBinding(ImageButton.CommandProperty, "ShowErrorInfoCommand");
        return button;
    }

    /// <summary>
    /// For example, ("IgnoreCommand", "TransparentButtonStyle", "Ignore") yields a transparent
    /// button whose caption is the translation of Ignore and which runs IgnoreCommand.
    /// </summary>
    private Button CreateButton(string commandPath, string styleKey, string textKey)
    {
        var button = new Button
        {
            Style = (Style)GetResource(styleKey),
            Text = Translate(textKey)
        };
        button.SetBinding(Button.CommandProperty, commandPath);
        // Blocks taps while IsBusy is true, so a command cannot be started again during a check.
        button.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
        return button;
    }

    /// <summary>
    /// This button and CreateSupportLabel both bind GoToObdSupportPageCommand, so tapping either
    /// opens the support page. The caller supplies the horizontal placement for each layout.
    /// </summary>
    private ImageButton CreateSupportButton(LayoutOptions horizontalOptions)
    {
        var button = new ImageButton
        {
            HeightRequest = 20,
            HorizontalOptions = horizontalOptions,
            Style = (Style)GetResource("InfoButton")
        };
        button.SetBinding(ImageButton.CommandProperty, "GoToObdSupportPageCommand");
        button.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
        return button;
    }

    private Label CreateSupportLabel(LayoutOptions horizontalOptions)
    {
        var label = new Label
        {
            HorizontalOptions = horizontalOptions,
            Style = (Style)GetResource("NormalLabel"),
            Text = Translate("StillHaveProblems")
        };
        label.SetBinding(VisualElement.InputTransparentProperty, "IsBusy");
        // A Label has no Command property, so the tap recognizer carries the binding.
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, "GoToObdSupportPageCommand");
        label.GestureRecognizers.Add(tap);
        return label;
    }

    /// <summary>
    /// Callers cast the result, so a value of the wrong type throws during page construction.
    /// </summary>
    private object GetResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // All style and color keys reach this line, since the page dictionary holds only the two
        // templates.
        return Application.Current.Resources[key];
    }

    private static string Translate(string key)
    {
        // Calls the localization markup extension outside XAML and passes no service provider. The
        // result is cast to string, so any other value throws InvalidCastException.
        return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }
  }
}
