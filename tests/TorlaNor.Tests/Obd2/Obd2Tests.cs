/*
 * Feeds canned adapter replies through CommandManager's OBD-II commands by way of FakeElm, which
 * succeeds every setup call and returns Reply from every OBD request, so each test sees how one
 * raw reply is parsed.
 */
using TorlaNor.Obd2.Common;

namespace TorlaNor.Tests.Obd2;

/// <summary>An ELM327 adapter that answers every OBD request with one canned line.</summary>
internal class FakeElm : IUartManager
{
    /// <summary>
    /// Every Obd2 method returns this text unchanged; a test sets it once.
    /// </summary>
    public string Reply;
    public Task<bool> InitializeAsync() => Task.FromResult(true);
    public Task<bool> ElmSetDefaultsAsync() => Task.FromResult(true);
    public Task<string> ElmResetAsync() => Task.FromResult("ELM327 v1.5");
    public Task<bool> ElmSetDefaultAdaptiveTimingModeAsync() => Task.FromResult(true);
    public Task<bool> ElmSetDefaultTimeoutAsync() => Task.FromResult(true);
    public Task<bool> ElmSetAutomaticProtocolDetectionAsync() => Task.FromResult(true);
    public Task<bool> ElmSetEchoOffAsync() => Task.FromResult(true);
    public Task<bool> ElmSetLineFeedsOffAsync() => Task.FromResult(true);
    public Task<bool> ElmSetSpacesOffAsync() => Task.FromResult(true);
    public Task<bool> ElmSetDisplayHeaderOnAsync() => Task.FromResult(true);
    public Task<bool> ElmSetCommunicationProtocolAsync(CommunicationProtocols protocol) => Task.FromResult(true);
    public Task<string> Obd2GetSupportedPidsAsync() => Task.FromResult(Reply);
    public Task<string> Obd2GetMonitorStatusSinceDtcsClearedASync() => Task.FromResult(Reply);
    public Task<string> Obd2ClearTroubleCodeAsync() => Task.FromResult(Reply);
    public Task<string> Obd2ReadPendingDiagnosticTroubleCodesAsync() => Task.FromResult(Reply);
    public Task<string> Obd2ReadPermanentDiagnosticTroubleCodesAsync() => Task.FromResult(Reply);
}

public class Obd2Tests
{
    [Fact]
    public async Task PendingCodesOnCan_AreParsedAndInterpreted()
    {
        // The reply has the adapter's SEARCHING... line and empty lines around the one data line,
        // and the parser must skip them.
        var elm = new FakeElm { Reply = "SEARCHING...\r7E806470301230456C100\r\r" };

        // interpretCodes: true asks for the codes in their lettered form, as the assertion shows.
        var codes = await CommandManager.ExecuteObd2Command07Async(elm, interpretCodes: true);

        Assert.Equal(new[] { "P0123", "P0456", "U0100" }, codes);
    }

    [Fact]
    public async Task SupportedPids_FromLowestEcuOnExtendedCan()
    {
        // Two reply lines with different extended headers; the command must still report success.
        var elm = new FakeElm { Reply = "18DAF118037F0112\r18DAF110064100BE3EB811" };

        Assert.True(await CommandManager.ExecuteObd2Command0100Async(elm));
    }

    [Fact]
    public async Task MonitorStatusWithNoData_RaisesUartException()
    {
        var elm = new FakeElm { Reply = "NO DATA\r" };

        // NO DATA comes out as a UartException, not as a false or empty result.
        await Assert.ThrowsAsync<UartException>(() => CommandManager.ExecuteObd2Command0101Async(elm));
    }
}
