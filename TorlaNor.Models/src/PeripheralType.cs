namespace TorlaNor.Models;

/// <summary>
/// Kinds of paired hardware the app talks to.
/// </summary>
public enum PeripheralType
{
    ObdDongle,
    Controller,

    // The names the callers use: the product each peripheral belongs to.
    Tuning = ObdDongle,
    Rx = Controller
}
