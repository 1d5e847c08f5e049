/*
 * Base class for content pages that choose their layout from page resources by orientation and
 * take their colors from the active style dictionary. Each width change picks a portrait or
 * landscape template, wraps it in a new ContentView and sets it as Content; width equal to height
 * counts as landscape. The dialog and style services come from the main page's service container
 * at construction, and each style change re-applies the Shell, status bar and AppColor values. The
 * back button first closes open dialogs, and on the root page it needs a second press within 300
 * milliseconds. Appearance and navigation events go to the binding context when it implements the
 * matching interfaces.
 */
#nullable enable
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using TorlaNor.Abstractions.Gui;
using TorlaNor.Abstractions.Mvvm;
using TorlaNor.Common.Maui.Helpers;
using TorlaNor.Common.Maui.Navigation;
using AppTheme = Microsoft.Maui.ApplicationModel.AppTheme;
using Page = Microsoft.Maui.Controls.Page;

namespace TorlaNor.Common.Maui.Gui;

public abstract class BaseContentPage : ContentPage
{
    /// <summary>
    /// When this turns on, the PropertyChanged handler sets the Shell background to PrimaryDark for
    /// both themes; turning it off restores the light and dark page backgrounds.
    /// </summary>
    public static readonly BindableProperty IsOverlayActiveProperty =
        BindableProperty.Create(nameof(IsOverlayActive), typeof(bool), typeof(BaseContentPage));
    
    /// <summary>
    /// Bound to the theme in UpdateStyles: DefaultAppColor in the light theme, PrimaryWhite in the
    /// dark theme.
    /// </summary>
    public static readonly BindableProperty AppColorProperty =
        BindableProperty.Create(nameof(AppColor), typeof(Color), typeof(BaseContentPage));

    public static readonly BindableProperty SafePaddingProperty =
        BindableProperty.Create(nameof(SafePadding), typeof(Thickness), typeof(BaseContentPage));

    /// <summary>
    /// Set by DeviceRotated, so bindings can follow the template that is currently shown.
    /// </summary>
    public static readonly BindableProperty IsLandscapeOrientedProperty =
        BindableProperty.Create(
          nameof(IsLandscapeOriented),
          typeof(bool),
          typeof(BaseContentPage));


    /// Time within which it must be pressed twice to return to the app desktop
    private readonly long _doublePressIntervalMilliSec = 300;

    /// <summary>
    /// Together with _width, this caches the last allocated size that OnSizeAllocated compares
    /// against.
    /// </summary>
    private double _height;
    /// <summary>
    /// Starts at construction time, so on a root page a back press within 300 milliseconds of
    /// creation already counts as the second press.
    /// </summary>
    private DateTime _lastPressTime = DateTime.Now;
    private double _width;
    private IDialogService _dialogService;
    private IStyleManager? _styleManager;

    protected BaseContentPage()
    {
        // Copies Width and Height, which MAUI reports as -1 before layout, so the first real size
        // allocation always counts as a width change and picks a template.
        Init();

        // The null-conditional chain yields null when there is no main page, handler or registered
        // service yet.
        _dialogService =
            Microsoft.Maui.Controls.Application.Current.MainPage?.Handler?.MauiContext?.Services?.GetService<IDialogService>();
        _styleManager =
            Microsoft.Maui.Controls.Application.Current.MainPage?.Handler?.MauiContext?.Services?.GetService<IStyleManager>();

        // Each StyleChanged event re-runs UpdateStyles on this page.
        if (_styleManager != null) _styleManager.StyleChanged += (_, __) =>
        {
            UpdateStyles();
        };
        // Applied once now, so the page has its colors before any style change arrives.
        UpdateStyles();

        Shell.SetNavBarHasShadow(this, false);
        Shell.SetTabBarIsVisible(this, false);
        //Auf iOS soll bei dieser Seite die SafeArea nicht eingehalten werden.
        On<iOS>().SetUseSafeArea(false);

        // Read once here; the handler below keeps this dictionary even after later style changes.
        ResourceDictionary? styleDictionary = StyleHelpers.GetActiveStyleDictionaryFromApp();

        PropertyChanged += (object? sender, PropertyChangedEventArgs e) =>
        {
            if (e.PropertyName == nameof(IsOverlayActive))
            {
                if (IsOverlayActive)
                {
                    this.SetAppThemeColor(Shell.BackgroundColorProperty, styleDictionary["PrimaryDark"] as Color,
                        styleDictionary["PrimaryDark"] as Color);
                }
                else
                {
                    this.SetAppThemeColor(Shell.BackgroundColorProperty, styleDictionary["PageBackgroundLight"] as Color,
                        styleDictionary["PageBackgroundDark"] as Color);
                }
            }
            else if (e.PropertyName == nameof(BackgroundColor))
            {
                // Every BackgroundColor change adds another StatusBarBehavior. The dark theme
                // gives a PageBackgroundDark bar with light content; any other theme gives
                // PageBackgroundLight with dark content.
                Behaviors.Add(new StatusBarBehavior()
                {
                    StatusBarColor =
                        Microsoft.Maui.Controls.Application.Current.UserAppTheme == AppTheme.Dark
                            ? styleDictionary["PageBackgroundDark"] as Color
                            : styleDictionary["PageBackgroundLight"] as Color,
                    StatusBarStyle = Microsoft.Maui.Controls.Application.Current.UserAppTheme == AppTheme.Dark
                        ? StatusBarStyle.LightContent
                        : StatusBarStyle.DarkContent,
                });
            }
        };
    }

    public string? BackgroundImageLandscape { get; set; }

    public string? BackgroundImagePortrait { get; set; }

    /// <summary>
    /// The safe-area insets the pages pad their content with; the iOS insets, zero on Android.
    /// </summary>
    public Thickness SafePadding
    {
        get => (Thickness)GetValue(SafePaddingProperty);
        set => SetValue(SafePaddingProperty, value);
    }

    public bool IsLandscapeOriented
    {
        get => (bool)GetValue(IsLandscapeOrientedProperty);
        set => SetValue(IsLandscapeOrientedProperty, value);
    }

    public bool IsOverlayActive
    {
        get => (bool)GetValue(IsOverlayActiveProperty);
        set => SetValue(IsOverlayActiveProperty, value);
    }

    public Color AppColor
    {
        get => (Color)GetValue(AppColorProperty);
        set => SetValue(AppColorProperty, value);
    }




    // Animation when pushing and popping the current page 
    public void OnAnimationStarted(bool isPopAnimation)
    {
    }

    public void OnAnimationFinished(bool isPopAnimation)
    {
    }

    /// <summary>
    /// Only a width change triggers a layout swap; a height-only change updates the cache and still
    /// reaches base.OnSizeAllocated.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {          
        // The old width is kept so it can still be compared after the cache is updated. For
        // example, 400x800 to 400x700 only updates the cache, while 400x800 to 800x400 swaps to
        // the landscape template.
        var oldWidth = _width;
        if (Equals(_width, width) && Equals(_height, height))
        {
            base.OnSizeAllocated(width, height);
            return;
        }

        _width = width;
        _height = height;

        if (!Equals(width, oldWidth))
        {
            DeviceRotated(width < height ? PageOrientation.Portrait : PageOrientation.Landscape);
        }
        base.OnSizeAllocated(width, height);
    }

    /// <summary>
    /// Re-reads the active style dictionary. It adds a status bar behavior that matches
    /// UserAppTheme and binds the Shell background, Shell foreground and AppColor to light and dark
    /// resources.
    /// </summary>
    private void UpdateStyles()
    {
        var styleDictionary = StyleHelpers.GetActiveStyleDictionaryFromApp();

        Behaviors.Add(new StatusBarBehavior()
        {
            StatusBarColor =
                Microsoft.Maui.Controls.Application.Current.UserAppTheme == AppTheme.Dark
                    ? styleDictionary["PageBackgroundDark"] as Color
                    : styleDictionary["PageBackgroundLight"] as Color,
            StatusBarStyle = Microsoft.Maui.Controls.Application.Current.UserAppTheme == AppTheme.Dark
                ? StatusBarStyle.LightContent
                : StatusBarStyle.DarkContent,
        });

        this.SetAppThemeColor(Shell.BackgroundColorProperty,
                    styleDictionary["PageBackgroundLight"] as Color, styleDictionary["PageBackgroundDark"] as Color);
        this.SetAppThemeColor(Shell.ForegroundColorProperty, styleDictionary["DefaultAppColor"] as Color,
            styleDictionary["PrimaryWhite"] as Color);
        this.SetAppThemeColor(AppColorProperty, styleDictionary["DefaultAppColor"] as Color,
            styleDictionary["PrimaryWhite"] as Color);
        // Raises a change notification for AppColor, so bindings re-read it after the theme
        // binding is set.
        this.OnPropertyChanged(nameof(AppColor));

    }

    private void Init()
    {
        _width = Width;
        _height = Height;
    }

    /// <summary>
    /// Returns the named resource, or "ContentTemplate" when that name is missing; it returns null
    /// when neither exists or the resource is not a View.
    /// </summary>
    private View? TemplateFrom(string templateName)
    {
        if (!Resources.ContainsKey(templateName))
        {
            if (!Resources.ContainsKey("ContentTemplate"))
                return null;

            return Resources["ContentTemplate"] as View;
        }

        return Resources[templateName] as View;
    }

    private void DeviceRotated(PageOrientation po)
    {
        View? view = null;

        switch (po)
        {
            case PageOrientation.Portrait:
                view = TemplateFrom("PortraitTemplate");
                // Set before Content changes, so bindings see the new orientation when the
                // template is attached.
                IsLandscapeOriented = false;
                if (BackgroundImagePortrait != null) BackgroundImageSource = BackgroundImagePortrait;
                break;
            case PageOrientation.Landscape:
                view = TemplateFrom("LandscapeTemplate");
                IsLandscapeOriented = true;
                if (BackgroundImageLandscape != null) BackgroundImageSource = BackgroundImageLandscape;
                break;
            default:
                // OnSizeAllocated only ever passes Portrait or Landscape.
                throw new ArgumentOutOfRangeException();
        }

        if (view != null)
        {
            // Each ContentView child loses its handler and is removed from its parent's logical
            // children before the new wrapper replaces Content.
            foreach (var child in InternalChildren)
            {
                if (child is ContentView element)
                {
                    element.Handler = null;
                    element.Parent.RemoveLogicalChild(element);
                }
            }

            // A fresh wrapper is created on each rotation, so the same template View is
            // re-parented into the new ContentView.
            ContentView oContentView = new() { Content = view };

            Content = oContentView;
        }
    }

    /// <summary>
    /// Returning true consumes the press; returning false lets the platform handle it.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        if (_dialogService.IsPopupOpen)
        {
            _dialogService.CloseActiveDialogs();
            return true;
        }
        else
        {
            var pressTime = DateTime.Now;
            // On the root page the first press records its time and is swallowed. A second press
            // within 300 milliseconds returns false. With presses at 0 and 250 ms, the second
            // returns false; at 0 and 400 ms it is swallowed and starts a new window.
            if (Navigation.NavigationStack.Count == 1)
            {
                if ((pressTime - _lastPressTime).TotalMilliseconds <= _doublePressIntervalMilliSec) return false;
                _lastPressTime = pressTime;

                return true;
            }

            // On deeper pages the default back handling applies.
            return base.OnBackButtonPressed();
        }
    }

    protected override void OnAppearing()
    {
        // The base handler runs first, then the binding context is told that the page appeared.
        base.OnAppearing();

        (this.BindingContext as IViewIModelAppearanceAware)?.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        (this.BindingContext as IViewIModelAppearanceAware)?.OnDisappearing();
    }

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
