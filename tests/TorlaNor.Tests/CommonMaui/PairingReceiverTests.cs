/*
 * Checks that PairingReceiver answers a Bluetooth pairing request with the PIN from its
 * PinContainer and stops the ordered broadcast, and that it does neither without a PIN. A second
 * receiver, Later, registered after it, shows whether the broadcast went on to a following
 * receiver. Both receivers are unregistered after the send.
 */
using Android.Bluetooth;
using Android.Content;
using TorlaNor.Bootstrapper.Droid.Common.BroadcastReceivers;
using TorlaNor.Common;

namespace TorlaNor.Tests.CommonMaui;

[Collection("MauiMainLoop")]
public class PairingReceiverTests
{
    [Fact]
    public void PairingRequestIsAnsweredWithTheModulesPinAndNotPassedOn() => MainLoop.Run(async () =>
    {
        var context = new Context();
        // The PIN the receiver should hand to the device.
        var receiver = new PairingReceiver(new PinContainer { Pin = "4711" });
        var systemDialog = new Later();
        context.RegisterReceiver(receiver, new IntentFilter(BluetoothDevice.ActionPairingRequest));
        // Registered second, as the receiver that follows PairingReceiver on this action.
        context.RegisterReceiver(systemDialog, new IntentFilter(BluetoothDevice.ActionPairingRequest));
        var module = new BluetoothDevice("4711");

        try
        {
            context.SendOrderedBroadcast(new Intent(BluetoothDevice.ActionPairingRequest).PutExtra(BluetoothDevice.ExtraDevice, module), null);
        }
        finally
        {
            // In finally, so the receivers are removed even if the send throws.
            context.UnregisterReceiver(receiver);
            context.UnregisterReceiver(systemDialog);
        }

        // The device got the PIN and ended up bonded.
        Assert.Equal(("4711", Bond.Bonded), (module.ReceivedPin, module.BondState));
        // The broadcast was stopped before it reached the following receiver.
        Assert.False(systemDialog.Reached);
        await Task.CompletedTask;
    });

    [Fact]
    public void WithoutPinTheRequestIsLeftToTheSystem()
    {
        var context = new Context();
        // A container with no PIN set.
        var receiver = new PairingReceiver(new PinContainer());
        var systemDialog = new Later();
        context.RegisterReceiver(receiver, new IntentFilter(BluetoothDevice.ActionPairingRequest));
        context.RegisterReceiver(systemDialog, new IntentFilter(BluetoothDevice.ActionPairingRequest));
        var module = new BluetoothDevice("4711");

        context.SendOrderedBroadcast(new Intent(BluetoothDevice.ActionPairingRequest).PutExtra(BluetoothDevice.ExtraDevice, module), null);
        context.UnregisterReceiver(receiver);
        context.UnregisterReceiver(systemDialog);

        // No PIN was sent to the device.
        Assert.Null(module.ReceivedPin);
        // The request went on to the following receiver.
        Assert.True(systemDialog.Reached);
    }

    /// <summary>
    /// Only records whether the broadcast reached it.
    /// </summary>
    private class Later : BroadcastReceiver
    {
        public bool Reached { get; private set; }
        public override void OnReceive(Context context, Intent intent) => Reached = true;
    }
}
