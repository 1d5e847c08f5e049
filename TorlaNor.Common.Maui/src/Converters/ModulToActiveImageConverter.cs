using System.Globalization;
using TorlaNor.Models;

namespace TorlaNor.Common.Maui.Converters;

/// <summary>
/// simple extension to convert a ModuleType to a string definition of the correct image
/// </summary>
public class ModulToActiveImageConverter : IValueConverter
{
    /// <summary>
    /// Converts the module to its correct image
    /// </summary>
    /// <param name="value">ModuleType</param>
    /// <param name="targetType">Type</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <returns>Name of the image</returns>
    public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        // The parameter must read "ModuleType|imageBase". A null parameter throws here, and a
        // missing '|' makes paramList[1] throw below; nothing catches either.
        var paramList = parameter.ToString().Split('|');
        ModuleTypes moduleType;
        // The parse result is ignored, so an unknown name leaves moduleType at the enum's default
        // value and the comparison runs against that.
        Enum.TryParse(paramList[0], true, out moduleType);

        // Every module other than the one named in the parameter gets the "_pressed" image. For
        // example, with parameter "GTS|gts" and value RS the result is "gts_pressed.png". A value
        // that is not a ModuleTypes gets the plain image.
        if (value is ModuleTypes && (ModuleTypes)value != moduleType)
        {
            return paramList[1] + "_pressed.png";
        }

        // Reached when the value matches the parameter's module type or is not a ModuleTypes at
        // all.
        return paramList[1] + ".png";
    }


    /// <summary>
    /// NotImplementedException
    /// </summary>
    /// <param name="value">value</param>
    /// <param name="targetType">Type</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="culture">Culture</param>
    /// <exception cref="NotImplementedException">NotImplementedException</exception>
    /// <returns>NotImplementedException</returns>
    public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}
