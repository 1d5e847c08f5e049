namespace TorlaNor.Bluetooth.Abstractions.Devices
{
    /// <summary>
    /// represents the bluetooth device for a Renesas module.
    /// </summary>
    public interface IRenesasBluetoothDevice : ITorlaNorBluetoothDevice, IBaseBluetoothDevice
    {
    }
}
