/*
 * Holds one shared wait value, 300, named for gaps between BLE commands.
 */
namespace TorlaNor.Common.Constants;
public static class TimeoutConstants
{
    public static readonly int BetweenBleCommandsAwaitTimeout = 300;
}
