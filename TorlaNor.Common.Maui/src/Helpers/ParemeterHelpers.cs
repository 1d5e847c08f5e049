/*
 * Inserts or overwrites one navigation parameter and returns the dictionary. It creates a new
 * Dictionary when given null, so callers must use the returned value in that case.
 */
namespace TorlaNor.Common.Maui.Helpers;

public static class ParemeterHelpers
{
    public static IDictionary<string, object> ReplaceOrAddKey(this  IDictionary<string, object> navigationParameters, string navigationKey, object navigationValue )
    {
        if (navigationParameters == null) navigationParameters = new Dictionary<string, object>();

        if (!navigationParameters.TryAdd(navigationKey, navigationValue))
        {
            navigationParameters[navigationKey] = navigationValue;
        }
        return navigationParameters;
    }
}
