namespace TorlaNor.Models;

public enum TuningModuleType
{
    /// <summary>
    /// Default value, used when no variant was recognised.
    /// </summary>
    Undefined,
    Gts,
    Rs,
    GtsBlack
}
