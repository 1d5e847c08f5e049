/*
 * Checks two view details without the container. LoadingDialogPage must switch its background
 * image style to match its orientation when laid out, and DriveModeToActiveImageConverter must
 * give the pressed image only for the mode named in its parameter.
 */
using TorlaNor.Abstractions;
using TorlaNor.Common.Maui.Converters;
using TorlaNor.Tests.CommonMaui;
using TorlaNor.Views.TuningPro;

namespace TorlaNor.Tests.Views;

[Collection("MauiMainLoop")]
public class ViewsTests
{
    [Fact]
    public void LoadingDialogPagePicksTheBackgroundForItsOrientation() => MainLoop.Run(() =>
    {
        var portrait = new Style(typeof(Image));
        var landscape = new Style(typeof(Image));
        // The page looks these keys up in the application resources, so they are merged in before
        // the page is created.
        var style = new ResourceDictionary
        {
            { "SecondaryBackgroundImage", portrait },
            { "SecondaryBackgroundImageLandscape", landscape },
            { "PageBackgroundDark", Colors.Black },
            { "PageBackgroundLight", Colors.White },
            { "VerticalPageGradient", new SolidColorBrush(Colors.Black) },
            { "LogoImage", new Style(typeof(Image)) },
            { "NormalLabelLight", new Style(typeof(Label)) },
        };
        var app = new Application();
        app.Resources.MergedDictionaries.Add(style);
        Application.Current = app;

        var page = new LoadingDialogPage();
        // The background is taken to be the first child of the page's root grid.
        var background = (Image)((Grid)page.Content).Children[0];

        // At 800×400 the page is wider than tall and takes the landscape style, while at 400×800
        // it takes the portrait one. Assert.Same checks that the exact Style instances are used.
        page.Layout(new Rect(0, 0, 800, 400));
        Assert.Same(landscape, background.Style);
        page.Layout(new Rect(0, 0, 400, 800));
        Assert.Same(portrait, background.Style);
        return Task.CompletedTask;
    });

    [Fact]
    public void DriveModeButtonShowsThePressedImageOnlyForTheActiveMode()
    {
        // The Rx drive settings bind CurrentDriveMode with "Race|btn_sport_rx".
        var converter = new DriveModeToActiveImageConverter();

        // Given the parameter "Race|btn_sport_rx", Race matches the named mode and gets "_pressed"
        // added before ".png", while Eco gets only ".png".
        Assert.Equal("btn_sport_rx_pressed.png", converter.Convert(DriveMode.Race, typeof(ImageSource), "Race|btn_sport_rx", null));
        Assert.Equal("btn_sport_rx.png", converter.Convert(DriveMode.Eco, typeof(ImageSource), "Race|btn_sport_rx", null));
    }
}
