/*
 * Lists the human-readable labels recorded for tracked app events. They are static readonly rather
 * than const, so callers read the value at run time instead of having it copied in at build time;
 * editing a label changes what each later event records.
 */
namespace TorlaNor.Common.Constants;

public static class TrackEventNames
{
    public static readonly string NavigatedToShop = "Navigated to shop";
    public static readonly string DemoModeSwitch = "Demo mode switched";
    public static readonly string SerialNumberIsNotValid = "Serial number is not valid";
    public static readonly string SerialNumberIsEmpty = "Serial number is empty";
    public static readonly string NavigatedToOldApp = "Navigated to old app";
    public static readonly string ChangedDrivingMode = "Driving mode changed";
    public static readonly string SupportPageNavigation = "Navigated to support page";
    public static readonly string ClearedUsedModules = "Cleared used modules";
    public static readonly string WarmupTimerChanged = "Warmup timer changed";
    public static readonly string ChangingPreset = "Preset changed";
    public static readonly string AppStarted = "App started";
    public static readonly string AppResumed = "App resumed";
    /// <summary>
    /// The field name SkipWarmUptimer and its text use different word order, so search by either
    /// when tracing it.
    /// </summary>
    public static readonly string SkipWarmUptimer = "Warmup timer skipped";
    public static readonly string TuningOff = "Tuning switched off";
    /// <summary>
    /// The six check labels form pairs: a first check with or without errors, a second check with
    /// or without new errors, and the same second check after a reset.
    /// </summary>
    public static readonly string FirstCheckNoErrors = "First check no errors";
    public static readonly string FirstCheckWithErrors = "First check with errors";
    public static readonly string SecondCheckNoNewErrors = "Second check no new errors";
    public static readonly string SecondCheckWithNewErrors = "Second check with new errors";
    public static readonly string SecondCheckWithResetNoNewErrors = "Second check with reset no new errors";
    public static readonly string SecondCheckWithResetNewErrors = "Second check with reset new errors";
    public static readonly string GoToCarista = "Go to Carista";
    public static readonly string IgnoreOdbErrors = "Ignore ODB errors";

}
