/*
 * Exposes the bindable state of a MAUI content view that shows module icons: connection flags, the
 * registered-modules selection, two connection-check commands, a tuning serial number, a subtitle
 * and an icon color. Each CLR property only reads and writes its static BindableProperty through
 * GetValue/SetValue, so values from XAML bindings and from code share one store. The color default
 * is computed from the app's merged resources once, when the type's static fields initialize.
 */
using System.Windows.Input;
using TorlaNor.Abstractions.ModuleManagement;

namespace TorlaNor.Common.Maui.Controls;
using Microsoft.Maui.Controls;

public partial class ModuleIcons : ContentView
{
    public ModuleIcons()
    {
        InitializeComponent();
    }

    /// <summary>
    /// These flags are registered without a default value, so each reads false until set or bound.
    /// </summary>
    public static readonly BindableProperty IsTuningOnlineProperty = BindableProperty.Create(nameof(IsTuningOnline), typeof(bool), typeof(ModuleIcons));
    public static readonly BindableProperty IsObdConnectedProperty = BindableProperty.Create(nameof(IsObdConnected), typeof(bool), typeof(ModuleIcons));
    public static readonly BindableProperty IsXlrRxOnlineProperty = BindableProperty.Create(nameof(IsXlrRxOnline), typeof(bool), typeof(ModuleIcons));
    public static readonly BindableProperty IsControllerConnectedProperty = BindableProperty.Create(nameof(IsControllerConnected), typeof(bool), typeof(ModuleIcons));

    /// <summary>
    /// Icon visibility uses exact-value DataTriggers. Both shows both icons, TuningOnly shows only the
    /// tuning icon, and RxOnly or XlrOnly show only the controller icon. Any other value, including the
    /// enum default, hides both.
    /// </summary>
    public static readonly BindableProperty RegisteredModulesProperty = BindableProperty.Create(nameof(RegisteredModules), typeof(RegisteredModules), typeof(ModuleIcons));

    /// <summary>
    /// The commands and strings have no default, so they read null until a binding or caller sets
    /// them.
    /// </summary>
    public static readonly BindableProperty ObdConnectionCheckCommandProperty = BindableProperty.Create(nameof(ObdConnectionCheckCommand), typeof(ICommand), typeof(ModuleIcons));
    public static readonly BindableProperty ControllerConnectionCheckCommandProperty = BindableProperty.Create(nameof(ControllerConnectionCheckCommand), typeof(ICommand), typeof(ModuleIcons));
    public static readonly BindableProperty SerialNumberTuningProperty = BindableProperty.Create(nameof(SerialNumberTuning), typeof(string), typeof(ModuleIcons));

    // Property to set the icon color
    public static readonly BindableProperty ControlColorProperty = BindableProperty.Create(
        nameof(ControlColor), typeof(Microsoft.Maui.Graphics.Color), typeof(ModuleIcons), GetDefaultFrontColor());
    public static readonly BindableProperty SubTitleProperty = BindableProperty.Create(
        nameof(SubTitle), typeof(string), typeof(ModuleIcons));

    /// <summary>
    /// Called once by the ControlColorProperty initializer, so the theme and resources at that
    /// moment fix the default for every instance. Both theme branches run the same lookup on the
    /// first merged dictionary's "DefaultAppColor" key.
    /// </summary>
    private static Microsoft.Maui.Graphics.Color GetDefaultFrontColor()
    {
        try
        {
            // Taking an array lets the Length check and the index below use the same set of
            // dictionaries.
            var themedResource = Application.Current.Resources.MergedDictionaries.ToArray();

            if (AppInfo.RequestedTheme == AppTheme.Dark)
            {
                // The "as" cast returns null if the stored value is not a Color.
                if (themedResource.Length > 0 && themedResource[0].ContainsKey("DefaultAppColor"))
                    return themedResource[0]["DefaultAppColor"] as Microsoft.Maui.Graphics.Color;
            }
            else
            {
                if (themedResource.Length > 0 && themedResource[0].ContainsKey("DefaultAppColor"))
                    return themedResource[0]["DefaultAppColor"] as Microsoft.Maui.Graphics.Color;
            }
        }
        catch
        {
            // ignored
        }

        // Reached when there are no merged dictionaries, the key is absent, or any exception was
        // swallowed, so ControlColor may default to null.
        return null;
    }

    // Property to set the ControlColor
    public Microsoft.Maui.Graphics.Color ControlColor
    {
        // Returns null when the registered default was null and nothing has set a color.
        get => (Microsoft.Maui.Graphics.Color)GetValue(ControlColorProperty);
        set => SetValue(ControlColorProperty, value);
    }

    public bool IsTuningOnline
    {
        get => (bool)GetValue(IsTuningOnlineProperty);
        set => SetValue(IsTuningOnlineProperty, value);
    }

    public bool IsXlrRxOnline
    {
        get => (bool)GetValue(IsXlrRxOnlineProperty);
        set => SetValue(IsXlrRxOnlineProperty, value);
    }

    public bool IsObdConnected
    {
        get => (bool)GetValue(IsObdConnectedProperty);
        set => SetValue(IsObdConnectedProperty, value);
    }

    public bool IsControllerConnected
    {
        get => (bool)GetValue(IsControllerConnectedProperty);
        set => SetValue(IsControllerConnectedProperty, value);
    }

    public RegisteredModules RegisteredModules
    {
        // Reads as the enum's default value until set, because no default was given at
        // registration.
        get => (RegisteredModules)GetValue(RegisteredModulesProperty);
        set => SetValue(RegisteredModulesProperty, value);
    }

    public string SerialNumberTuning
    {
        get => (string)GetValue(SerialNumberTuningProperty);
        set => SetValue(SerialNumberTuningProperty, value);
    }

    public string SubTitle
    {
        get => (string)GetValue(SubTitleProperty);
        set => SetValue(SubTitleProperty, value);
    }

    public ICommand ObdConnectionCheckCommand
    {
        get => (ICommand)GetValue(ObdConnectionCheckCommandProperty);
        set => SetValue(ObdConnectionCheckCommandProperty, value);
    }

    /// <summary>
    /// Stored and returned as is, with no check here for a null command.
    /// </summary>
    public ICommand ControllerConnectionCheckCommand
    {
        get => (ICommand)GetValue(ControllerConnectionCheckCommandProperty); 
        set => SetValue(ControllerConnectionCheckCommandProperty, value);
    }
}
