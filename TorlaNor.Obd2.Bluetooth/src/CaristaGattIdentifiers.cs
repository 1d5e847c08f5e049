using System;

namespace TorlaNor.Obd2.Bluetooth;

/// <summary>
/// GATT Service, Characteristic, etc. IDs
/// </summary>
public static class CaristaGattIdentifiers
{
    /// <summary>
    /// ID of the UART Service (1.0) of Carista
    /// </summary>
    public static Guid UartGattServiceId = Guid.Parse("0000FFF0-0000-1000-8000-00805f9b34fb");

    /// <summary>
    /// ID of the Receive-Characteristic of the UART-Service (1.0)
    /// </summary>
    public static Guid UartGattCharacteristicReceiveId = Guid.Parse("0000FFF1-0000-1000-8000-00805f9b34fb");

    /// <summary>
    /// ID of the Send-Characteristic of the UART-Service (1.0)
    /// </summary>
    public static Guid UartGattCharacteristicSendId = Guid.Parse("0000FFF2-0000-1000-8000-00805f9b34fb");

    /// <summary>
    /// ID of the NotifyDescriptor ('00002902-0000-1000-8000-00805f9b34fb') that must be set to false on
    /// iOS-Device before sending, see https://forums.xamarin.com/discussion/93477/equivalent-to-android-setwritetype for details
    /// </summary>
    public static Guid SpecialNotificationDescriptorId = Guid.Parse("00002902-0000-1000-8000-00805f9b34fb");
}
