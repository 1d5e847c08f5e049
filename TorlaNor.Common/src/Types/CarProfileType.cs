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
    SmartXlr,
    Rx,
    ComboTuningRx,
    StandaloneTuningG2,
    TuningRxG2,
    TuningBoxMk2,
    TuningBoxMk3,

    // The names the callers use for the same types.
    StandaloneTuning = Tuning,
    TuningRX = ComboTuningRx
}
