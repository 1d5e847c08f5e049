namespace TorlaNor.Models;

public enum TuningModuleType
{
    /// <summary>
    /// Default value, used when no variant was recognised.
    /// </summary>
    Undefined,
    Gts,
    Rs,
    GtsBlack,
    GtsPlus,
    RSPlus,
    GtsBlackPlus,
    TuningProXlr,
    GtChip,

    // The names the callers use for the same variants: the serial number's first digit is 4 for
    // Rs, 6 for Gts and 7 for GtsBlack.
    Unknown = Undefined,
    GTS = Gts,
    Jtd = Gts,
    Xle = Gts,
    RS = Rs,
    TuningRs = Rs,
    Ecu = Rs,
    RemapS = Rs,
    GTS_Black = GtsBlack,
    GTSBlack = GtsBlack,
    Black = GtsBlack,
    Petrol = GtsBlack,
    Fuel = GtsBlack
}
