/*
 * Swaps the app's active style dictionary for one picked by key from the dictionaries given at
 * construction, then raises StyleChanged so listeners can refresh.
 */
using Microsoft.Maui.Controls.Internals;

namespace TorlaNor.Common.Maui.Gui;

public class StyleManager : IStyleManager
{

    public IDictionary<string, IResourceDictionary> Styles { get; }
    public StyleManager(IDictionary<string, IResourceDictionary> styles)
    {
        Styles = styles;
    }

    public event EventHandler StyleChanged;

    public void ApplyStyle(string key)
    {
        // An app without merged dictionaries, or a key not in Styles, returns without changing
        // anything or raising the event.
        if (Application.Current.Resources.MergedDictionaries is not { } mergedDictionaries)
        {
            return;
        }
        IResourceDictionary? resource = null;
        if (Styles.ContainsKey(key))
        {
            resource = Styles[key];
        }
        if (resource == null)
        {
            return;
        }
        ResourceDictionary? currentStyleDictionary = Helpers.StyleHelpers.GetActiveStyleDictionaryFromApp();
        if (currentStyleDictionary != null)
        {
            mergedDictionaries.Remove(currentStyleDictionary);
        }
        // The stored entry must be a ResourceDictionary for this cast to succeed.
        mergedDictionaries.Add((ResourceDictionary)resource);
        StyleChanged?.Invoke(this, EventArgs.Empty);
    }

}
