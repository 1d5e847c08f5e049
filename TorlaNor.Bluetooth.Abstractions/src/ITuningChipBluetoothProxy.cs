using TorlaNor.Bluetooth.Abstractions.Api;
using TorlaNor.Bluetooth.Abstractions.Devices;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents a connected tuning module: its device and its API.
    /// </summary>
    public interface ITuningChipBluetoothProxy : ITuningChipApi, ITorlaNorBluetoothDevice
    {
    }
}
