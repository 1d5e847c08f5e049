/*
 * Popup dialog that takes a view model as its BindingContext and lets callers await that view
 * model's response. It also swaps portrait and landscape templates when the width changes. The
 * constructor sets the view model before applying Shell colours from the active style dictionary.
 * OnSizeAllocated caches the last size and calls DeviceRotated on a width change. DeviceRotated
 * takes the orientation template from Resources, detaches earlier ContentView children and wraps
 * the new template in a fresh ContentView. Navigation callbacks are passed on to the
 * BindingContext.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Mopups.Pages;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;

namespace TorlaNor.Common.Maui.Gui;

/// <summary>
/// Popup dialog bound to its view model, whose response is awaited for confirmation.
/// </summary>
public class CustomPopupPage : SimpleBasePopupPage, ICustomPopupDialogView
{
    /// <summary>
    /// Nothing seeds these from Width or Height, so they start at 0 and the first allocation with a
    /// non-zero width runs DeviceRotated.
    /// </summary>
    private double _width;
    private double _height;
    private ICustomPopupDialogViewModel _viewModel;

    public CustomPopupPage(ICustomPopupDialogViewModel customPopupDialogViewModel)
    {
        // The setter also assigns BindingContext, so the view model receives the navigation
        // callbacks below.
        ViewModel = customPopupDialogViewModel;

        // Null-conditional lookups let the constructor run without an active style dictionary;
        // colours then become null.
        ResourceDictionary? styleDictionary = StyleHelpers.GetActiveStyleDictionaryFromApp();
        this.SetAppThemeColor(Shell.BackgroundColorProperty, styleDictionary?["PageBackgroundLight"] as Color,
            styleDictionary?["PageBackgroundDark"] as Color);
        this.SetAppThemeColor(Shell.ForegroundColorProperty, styleDictionary?["PrimaryDark"] as Color,
            styleDictionary?["PrimaryWhite"] as Color);
    }

    public ICustomPopupDialogViewModel ViewModel
    {
        get => _viewModel;
        set 
        {
            _viewModel = value;
            BindingContext = _viewModel;
            }
    }

    /// <summary>
    /// Completes only when the view model yields a response.
    /// </summary>
    public async Task<bool> WaitForUserConfirmation()
    {
        // The result is the bool from the view model's response, unchanged.
        return await Task.FromResult(await ViewModel.GetResponseAsync());
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        var oldWidth = _width;

        // Base layout runs before the size check, even when the size is unchanged.
        base.OnSizeAllocated(width, height);

        if (Equals(_width, width) && Equals(_height, height))
        {
            return;
        }

        _width = width;
        _height = height;

        // For example, 400x800 to 800x400 changes the width and gives Landscape because 800 is not
        // below 400. A height-only change from 800 to 500 only updates the cache.
        if (!Equals(width, oldWidth))
        {
            DeviceRotated(width < height ? PageOrientation.Portrait : PageOrientation.Landscape);
        }
    }

    private void DeviceRotated(PageOrientation po)
    {
        View? view = null;

        switch (po)
        {
            case PageOrientation.Portrait:
                view = TemplateFrom("PortraitTemplate");
                // Assigned even when null, which clears any previous background image.
                BackgroundImageSource = BackgroundImagePortrait;
                break;
            case PageOrientation.Landscape:
                view = TemplateFrom("LandscapeTemplate");
                BackgroundImageSource = BackgroundImageLandscape;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (view != null)
        {
            // Releases the handler and logical parent of wrappers left by earlier rotations before
            // Content is replaced.
            foreach (var child in InternalChildren)
            {
                if (child is ContentView element)
                {
                    element.Handler = null;
                    element.Parent.RemoveLogicalChild(element);
                }
            }

            // Each template gets a new wrapper so the loop above finds it on the next rotation.
            ContentView oContentView = new() { Content = view };

            Content = oContentView;
        }
    }

    /// <summary>
    /// No "ContentTemplate" fallback here: a missing orientation template leaves Content unchanged.
    /// </summary>
    private View TemplateFrom(string templateName)
    {
        if (Resources.ContainsKey(templateName))
        {
            return Resources[templateName] as View;
        }

        return null;
    }

    public string? BackgroundImageLandscape { get; set; }

    public string? BackgroundImagePortrait { get; set; }

    /// <summary>
    /// After the base call, the event reaches the view model only when it implements
    /// INavigationAware.
    /// </summary>
    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        (this.BindingContext as INavigationAware)?.OnNavigatedTo(args);
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);

        (this.BindingContext as INavigationAware)?.OnNavigatedFrom(args);
    }
}
