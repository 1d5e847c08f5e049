/*
 * Kinds of settings, with Undefined as the default zero value.
 */
namespace TorlaNor.Common.Types;

public enum SettingsType
{
    Undefined,
    App,
    Tuning,
    Xlr,
    Custom
}
