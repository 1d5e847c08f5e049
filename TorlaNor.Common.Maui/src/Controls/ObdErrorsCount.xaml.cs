/*
 * Declares the bindable properties behind a count control: an integer count and a color whose
 * default comes from the application's first merged resource dictionary, read once when the type
 * is initialized.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using AppInfo = Microsoft.Maui.ApplicationModel.AppInfo;
using AppTheme = Microsoft.Maui.ApplicationModel.AppTheme;

namespace TorlaNor.Common.Maui.Controls;

public partial class ObdErrorsCount
{
    public static readonly BindableProperty NumberOfObdErrorsProperty =
        BindableProperty.Create(nameof(NumberOfObdErrors), typeof(int), typeof(ObdErrorsCount), null, BindingMode.OneWay);

    /// <summary>
    /// The default is computed by a static field initializer, so the resource lookup runs once per
    /// process and later theme or resource changes do not alter it.
    /// </summary>
    public static readonly BindableProperty ControlColorProperty =
        BindableProperty.Create(nameof(ControlColor), typeof(Color), typeof(ObdErrorsCount), GetDefaultFrontColor(), BindingMode.OneWay);

    public ObdErrorsCount()
    {
        InitializeComponent();
    }

    private static Color GetDefaultFrontColor()
    {
        try
        {
            // Any failure here, such as there being no current application, is swallowed by the
            // catch and leaves a null default.
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries.ToArray();
            if (AppInfo.RequestedTheme == AppTheme.Dark)
            {
                if (mergedDictionaries.Length > 0 && mergedDictionaries[0].ContainsKey("DefaultAppColor"))
                {
                    // An entry under this key that is not a Color yields null through the as cast.
                    return mergedDictionaries[0]["DefaultAppColor"] as Color;
                }
            }
            else
            {
                if (mergedDictionaries.Length > 0 && mergedDictionaries[0].ContainsKey("DefaultAppColor"))
                {
                    return mergedDictionaries[0]["DefaultAppColor"] as Color;
                }
            }
        }
        catch
        {
            // ignored
        }

        return null;
    }

    public Color ControlColor
    {
        get => (Color)GetValue(ControlColorProperty);
        set => SetValue(ControlColorProperty, value);
    }

    public int NumberOfObdErrors
    {
        get => (int)GetValue(NumberOfObdErrorsProperty);
        set => SetValue(NumberOfObdErrorsProperty, value);
    }
}
