using Microsoft.Maui.Controls.Internals;

namespace TorlaNor.Common.Maui.Gui;

/// <summary>
/// Interface defining operations for managing and retrieving styles.
/// </summary>
public interface IStyleManager
{
    /// <summary>
    /// Gets the dictionary of styles.
    /// </summary>
    /// <returns>A dictionary containing style keys and their corresponding resource dictionaries.</returns>
    IDictionary<string, IResourceDictionary> Styles { get; }

    /// <summary>
    /// Occurs when the style changes.
    /// </summary>
    event EventHandler StyleChanged;

    /// <summary>
    /// Applies the specified style to the application.
    /// </summary>
    /// <param name="key">The key of the style to apply.</param>
    void ApplyStyle(string key);
}
