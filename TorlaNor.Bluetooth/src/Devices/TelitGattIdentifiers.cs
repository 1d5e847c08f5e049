/*
 * Holds the GUIDs of the GATT service and four characteristics that TelitBluetoothDevice looks up,
 * each parsed once when the class is first used.
 */
namespace TorlaNor.Bluetooth.Devices;

public static class TelitGattIdentifiers
{
    public static Guid TerminalIoServiceId = Guid.Parse("0000FEFB-0000-1000-8000-00805F9B34FB");
    public static Guid UartDataTxId = Guid.Parse("00000002-0000-1000-8000-008025000000");
    public static Guid UartDataRxId = Guid.Parse("00000001-0000-1000-8000-008025000000");
    public static Guid UartCreditsTxId = Guid.Parse("00000004-0000-1000-8000-008025000000");
    public static Guid UartCreditsRxId = Guid.Parse("00000003-0000-1000-8000-008025000000");
}
