namespace TorlaNor.Common.Types;
/// <summary>
/// Undefined comes first, so it is the default value of 0.
/// </summary>
public enum CarProfileType
{
    Undefined,
    Tuning,
    Xlr,
    SmartTuning,
    SmartXlr
}
