namespace TorlaNor.Bluetooth.Abstractions.Managers
{
    /// <summary>
    /// manages the demo chip modules; the view models use it in place of the chip module manager
    /// while the user session is in demo mode.
    /// </summary>
    public interface IDemoChipModuleManager : IChipModuleManager
    {
    }
}
