namespace TorlaNor.Models;

/// <summary>
/// The two add-on module kinds the app controls.
/// </summary>
public enum ModuleTypes
{
    Tuning,
    Xlr,
    StageZero,
    StageOne,
    Unknown,

    // The names the callers use for the same kinds.
    GTS = Tuning,
    XLR = Xlr
}
