// Stand-in for Android.Bluetooth.BluetoothDevice of the Android platform (Mono.Android): a remote
// device as a pairing request names it. The module's own PIN is given when the device is made;
// SetPin passes a PIN to it, and the device bonds when the PIN matches.
using System.Text;

namespace Android.Bluetooth
{
    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12
    }

    public class BluetoothDevice
    {
        public const string ActionPairingRequest = "android.bluetooth.device.action.PAIRING_REQUEST";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        private readonly string _modulePin;

        public BluetoothDevice(string modulePin)
        {
            _modulePin = modulePin;
        }

        public Bond BondState { get; private set; } = Bond.None;

        /// <summary>The last PIN passed with SetPin, or null.</summary>
        public string ReceivedPin { get; private set; }

        public bool SetPin(byte[] pin)
        {
            ReceivedPin = Encoding.ASCII.GetString(pin);
            if (ReceivedPin == _modulePin)
            {
                BondState = Bond.Bonded;
            }
            return true;
        }

        public bool CreateBond()
        {
            BondState = ReceivedPin == _modulePin ? Bond.Bonded : Bond.None;
            return BondState == Bond.Bonded;
        }
    }
}
