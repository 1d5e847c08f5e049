/*
 * Maps tuning chip calls onto text commands for second-generation modules. Each supported call
 * builds a command string and a parse delegate and hands both to SendCommandGenericAsync, which
 * returns the parsed reply. The warm-up timer and config name queries go through this path. A few
 * members answer with fixed values without contacting the module, and the rest throw
 * NotImplementedException. GetWarmupTimerTypeAsync builds its result on
 * GetWarmUpTimerCountdownAsync.
 */
using Plugin.BLE.Abstractions.Contracts;
using TorlaNor.Abstractions.Types;
using Microsoft.Extensions.Logging;
using TorlaNor.Bluetooth.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Api;

namespace TorlaNor.Bluetooth.Gen2;

public class TuningGen2ChipModuleBluetoothProxy : BaseGen2ChipModuleBluetoothProxy, ITuningChipApi,
    ITuningChipBluetoothProxy
{
    public TuningGen2ChipModuleBluetoothProxy(IDevice connectedDevice, ILogger logger) : base(connectedDevice,
        logger)
    {
    }

    #region Warmup Interface implementations

    public Task<int?> GetWarmUpTimerCountdownAsync(CancellationToken cancellationToken = new())
    {
        const string commandString = "getcountdown?";
        // TryParse turns a non-numeric reply into null instead of an exception: "45" gives 45, and
        // "abc" gives null.
        ResponseParsingDelegate<int?> warmUpResponseParsingFunc = response =>
        {
            if (int.TryParse(response, out var warmUpTimerCountdown))
                return warmUpTimerCountdown;
            return null;
        };
        return SendCommandGenericAsync(commandString, warmUpResponseParsingFunc, default);
    }

    public Task<int> GetWarmUpTimerAsync(CancellationToken cancellationToken = new())
    {
        const string commandString = "getwarmuptimer?";

        // Convert.ToInt32 on a string throws FormatException for a non-numeric reply.
        ResponseParsingDelegate<int> GetWarmUpTimerResponseParsingFunc = Convert.ToInt32;
        return SendCommandGenericAsync(commandString, GetWarmUpTimerResponseParsingFunc, default);
    }

    /// <summary>
    /// <para>Example:  SetWarmUpTimerAsync(timeout = 140)</para>
    /// <para>Apk sends: warmup140!</para>
    /// </summary>
    /// <param name="timeout"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<bool> SetWarmUpTimerAsync(int timeout, CancellationToken cancellationToken = new())
    {
        // PadLeft only widens. A timeout of 5 becomes "005" and the command "warmup005!", 140
        // stays "warmup140!", and 1234 is sent whole as "warmup1234!".
        var value = timeout.ToString().PadLeft(3, '0');
        var commandString = $"warmup{value}!";
        ResponseParsingDelegate<bool> successResponseParsingFunc = response =>
        {
            // Lower-casing and trimming make "OK" or " ok\r\n" count as success; any other reply
            // gives false.
            return response.ToLower().Trim() == "ok";
        };
        return SendCommandGenericAsync(commandString, successResponseParsingFunc, default);
    }


    public Task<bool> SaveWarmUpTimerAsync(CancellationToken cancellationToken = new())
    {
        const string commandString = "savewarmuptimer!";
        ResponseParsingDelegate<bool> successResponseParsingFunc = response =>
        {
            // Uses the same lower-case and trim normalising, compared against the literal expected
            // after a save.
            return response.ToLower().Trim() == "wut-saved";
        };
        return SendCommandGenericAsync(commandString, successResponseParsingFunc, default);
    }


    public Task<bool> CancelWarmUpTimerAsync(CancellationToken cancellationToken = new())
    {
        const string commandString = "skipwut!";
        ResponseParsingDelegate<bool> successResponseParsingFunc = response =>
        {
            return response.ToLower().Trim() == "ok";
        };
        return SendCommandGenericAsync(commandString, successResponseParsingFunc, default);
    }

    /// <summary>
    /// Completes with true at once without sending any command.
    /// </summary>
    public Task<bool> SetWarmUpTimerTypeAsync(WarmupTimerType warmupTimerType) => Task.FromResult(true);

    #endregion

    #region Additional Config Interface implementations

    public Task<string> GetConfigNameAsync(CancellationToken cancellationToken = default)
    {
        // The reply passes through unchanged as the config name, and the caller's token is
        // forwarded.
        return SendCommandGenericAsync("getconfigname?", response => response, cancellationToken);
    }

    #endregion
    public Task<int?> GetOilTemperatureAsync(CancellationToken cancellationToken = new CancellationToken())
    {
        // These methods are not async, so the exception is thrown by the call itself rather than
        // stored in a returned task. Code that keeps the task to await later sees the exception
        // immediately.
        throw new NotImplementedException("GetOilTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<int?> GetCoolantTemperatureAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("GetCoolantTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<int?> GetCoolantSecondaryTemperatureAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("GetCoolantTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<int?> GetOilThresholdTemperatureAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("GetOilThresholdTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetOilThresholdTemperatureAsync(int threshold, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SetOilThresholdTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<int?> GetCoolantThresholdTemperatureAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException(
            "GetCoolantThresholdTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetCoolantThresholdTemperatureAsync(int threshold, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException(
            "SetCoolantThresholdTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<int?> GetNoOfObdConfirmedErrorsAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("GetNoOfObdConfirmedErrorsAsync function not implemented on Gen2 devices.");
    }

    public Task<IEnumerable<int>> GetObdPidsAsync(CancellationToken cancellationToken = new())
    {
        return null;
    }

    /// <summary>
    /// Returns a tuple only while the countdown is above zero: a countdown of 45 gives
    /// (OilStartupCoolantMinimum, 45, 0). A null, zero or negative countdown, or any exception from
    /// the query, ends in null.
    /// </summary>
    public async Task<Tuple<WarmupTimerType, int?, int?>> GetWarmupTimerTypeAsync(bool returnOnlyTimerType = false,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var isWarmupTimerCountdownWorking = await GetWarmUpTimerCountdownAsync();
            // A null int? compares false with >, so an unparseable countdown falls through to the
            // null return.
            if (isWarmupTimerCountdownWorking > 0)
                return new Tuple<WarmupTimerType, int?, int?>(WarmupTimerType.OilStartupCoolantMinimum,
                    isWarmupTimerCountdownWorking, 0);
        }
        catch
        {

        }

        return null;
    }

    public Task<IEnumerable<string>> GetObdConfirmedErrorsAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("GetObdConfirmedErrorsAsync function not implemented on Gen2 devices.");
    }

    public Task<PeripheralCommunicationStatus> GetObdPeripheralCommunicationStatusAsync(CancellationToken cancellationToken = new())
    {
        // Reports Connected without querying the module.
        return Task.FromResult(PeripheralCommunicationStatus.Connected);
    }

    public Task<bool> SetObdDonglePeripheralNameAsync(string name = "", CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException(
            "SetCoolantThresholdTemperatureAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> DisableObdDonglePeripheralAsync(CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("DisableObdDonglePeripheralAsync function not implemented on Gen2 devices.");
    }

    public Task<bool> SetIgnoredErrorsNumberAsync(int noOfErrors, CancellationToken cancellationToken = new())
    {
        throw new NotImplementedException("SetIgnoredErrorsNumberAsync function not implemented on Gen2 devices.");
    }

}
