/*
 * Returns the app's first merged resource dictionary whose ToString text contains "style" in any
 * letter case. It returns null when none matches or the lookup throws.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;

namespace TorlaNor.Common.Maui.Helpers;

public static class StyleHelpers
{
    public static ResourceDictionary GetActiveStyleDictionaryFromApp()
    {
        try
        {
            return Application.Current.Resources.MergedDictionaries.ToArray().FirstOrDefault(x =>
                x.ToString().ToLower().Contains("style"));
        }
        catch
        {
        }

        return null;
    }
}
