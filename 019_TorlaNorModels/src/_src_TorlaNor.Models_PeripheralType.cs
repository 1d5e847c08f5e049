namespace TorlaNor.Models;

/// <summary>
/// Kinds of paired hardware the app talks to.
/// </summary>
public enum PeripheralType
{
    ObdDongle,
    Controller
}
