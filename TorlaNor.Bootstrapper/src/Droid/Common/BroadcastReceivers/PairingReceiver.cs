/*
 * Handles a Bluetooth pairing broadcast by answering it with the PIN held in an injected
 * IPinContainer, then asks the device to bond.
 */
using Android.Bluetooth;
using Android.Content;
using TorlaNor.Abstractions;
using System.Text;

namespace TorlaNor.Bootstrapper.Droid.Common.BroadcastReceivers;

public class PairingReceiver : BroadcastReceiver
{
	private IPinContainer _pinContainer;

	public PairingReceiver(IPinContainer pinContainer)
	{
		_pinContainer = pinContainer;
	}

	public override async void OnReceive(Context context, Intent intent)
    {
		BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
        if (_pinContainer == null || string.IsNullOrEmpty(_pinContainer.Pin) || device == null)
        {
            return;
        }

        // This runs only after a PIN and a device are both present, and it stops later receivers
        // of an ordered broadcast from handling the same pairing request.
        base.InvokeAbortBroadcast();

        bool success = device.SetPin(Encoding.ASCII.GetBytes(_pinContainer.Pin));
        await Task.Delay(1000);
        // A bond is requested after a one-second wait, and only if SetPin returned true and the
        // device is not already bonded.
        if (success && device.BondState != Bond.Bonded)
        {
            device.CreateBond();
        }
    }
}
