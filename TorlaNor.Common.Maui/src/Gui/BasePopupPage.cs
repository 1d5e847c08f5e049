/*
 * A popup page that swaps its layout between portrait and landscape resource templates when its
 * width changes and forwards navigation events to a binding context that implements
 * INavigationAware. Unlike the content page, it sets the chosen View directly as Content, with no
 * wrapper and no removal of earlier children. It also does not track an orientation property, and
 * it applies the background image before looking up the template.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Mopups.Animations;
using Mopups.Pages;
using System.Runtime.CompilerServices;
using TorlaNor.Common.Maui.Navigation;

namespace TorlaNor.Common.Maui.Gui;

public abstract class BasePopupPage : SimpleBasePopupPage
{
    private double _height;
    private double _width;

    protected BasePopupPage()
    {
        Init();
    }

    public string? BackgroundImageLandscape { get; set; }

    public string? BackgroundImagePortrait { get; set; }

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

    /// <summary>
    /// Same size logic as the content page: only a width change swaps the template, and height-only
    /// changes still reach the base call.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {
        var oldWidth = _width;
        if (Equals(_width, width) && Equals(_height, height))
        {
            base.OnSizeAllocated(width, height);
            return;
        }

        _width = width;
        _height = height;

        // A height-only change, such as a keyboard resize, updates the cache but keeps the current
        // template.
        if (!Equals(width, oldWidth))
        {
            DeviceRotated(width < height ? PageOrientation.Portrait : PageOrientation.Landscape);
        }
        base.OnSizeAllocated(width, height);
    }

    private void Init()
    {
        // Width and Height are -1 before layout, so the first allocation always picks a template.
        _width = Width;
        _height = Height;
    }

    /// <summary>
    /// Falls back to "ContentTemplate" when the named resource is missing, and returns null when
    /// neither exists or the resource is not a View.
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
        View? view;

        switch (po)
        {
            case PageOrientation.Portrait:
                if (BackgroundImagePortrait != null) BackgroundImageSource = BackgroundImagePortrait;
                view = TemplateFrom("PortraitTemplate");
                break;
            case PageOrientation.Landscape:
                if (BackgroundImageLandscape != null) BackgroundImageSource = BackgroundImageLandscape;
                view = TemplateFrom("LandscapeTemplate");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // With no usable template the current Content stays; only the background image may have
        // changed.
        if (view != null) Content = view;
    }
}
