namespace TorlaNor.Models;

/// <summary>
/// The two add-on module kinds the app controls.
/// </summary>
public enum ModuleTypes
{
    Tuning,
    Xlr
}
