/*
 * Holds two sets of lowercase device strings: short tags in DatabaseDeviceTags, and spaced names
 * in DiscoveryNames that each begin with rc.
 */
namespace TorlaNor.Common.Constants;
public static class DatabaseDeviceTags
{
    public const string Tuning = "tuning";
    public const string Xlr = "xlr";
    public const string Rx = "rx";
}

public static class DiscoveryNames
{
    public const string RcGts = "rc gts";
    public const string RcBlack = "rc black";
    public const string RcRs = "rc rs";
    public const string RcXlr = "rc xlr";
    public const string RcRx = "rc rx";
}
