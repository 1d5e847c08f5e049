namespace TorlaNor.Bluetooth.Abstractions.Devices
{
    /// <summary>
    /// represents a TorlaNor module found over Bluetooth, whatever its radio chip.
    /// </summary>
    public interface ITorlaNorBluetoothDevice : IBaseBluetoothDevice
    {
    }
}
