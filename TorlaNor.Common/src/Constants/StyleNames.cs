/*
 * Lowercase style keys: one default, and one for the rx style.
 */
namespace TorlaNor.Common.Constants;

public class StyleNames
{
    public const string DefaultStyle = "default";
    public const string RxStyle = "rxstyle";
}
