/*
 * Stands in for a Bluetooth OBD dongle, so the real UartBluetoothManager and OBD command code run
 * without a radio. FakeElmDongle plays the device, its UART service and the dongle manager at
 * once. A write to its send characteristic is logged in Commands and passed to Answer, and the
 * reply returns as two notifications on the receive characteristic: first the text, then the
 * prompt. The tests check the real manager with nothing in range, the exact start-up command
 * sequence and code parsing, and the timeout when no reply comes.
 */
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using TorlaNor.Obd2.Bluetooth;
using TorlaNor.Obd2.Common;

namespace TorlaNor.Tests.Bluetooth;

/// <summary>
/// A Carista dongle in range whose UART service answers like an ELM327: it echoes commands until
/// "AT E 0", sends the reply and then the '>' prompt as a separate notification.
/// </summary>
sealed class FakeElmDongle : IDevice, IService, ICaristaBluetoothManager
{
    public readonly List<string> Commands = new();
    /// <summary>
    /// Maps each command to its reply. Unknown non-AT commands get "?". A test can replace it, and
    /// a null reply sends nothing at all.
    /// </summary>
    public Func<string, string> Answer = c => c switch
    {
        "AT Z" => "ELM327 v1.5",
        "07" => "SEARCHING...\r7E806470301230456C100",
        _ => c.StartsWith("AT") ? "OK" : "?"
    };
    /// <summary>
    /// _send only receives writes from the manager. _receive only raises notifications back to it.
    /// </summary>
    readonly Chr _send = new(), _receive = new();
    bool _echo = true;

    public FakeElmDongle() => _send.Written = data =>
    {
        // Strips the line ending, so a written "AT Z\r" is logged and answered as "AT Z".
        var command = Encoding.ASCII.GetString(data).TrimEnd('\r', '\n');
        Commands.Add(command);
        var reply = Answer(command);
        if (reply == null) return;
        // While echo is on, "AT Z" yields "AT Z\rELM327 v1.5\r\r", then ">" separately. The
        // manager must wait for the prompt, not the first notification.
        _receive.Notify((_echo ? command + "\r" : "") + reply + "\r\r");
        _receive.Notify(">");
        // Echo turns off after the reply to "AT E 0" is sent, so that reply is still echoed. It
        // never turns back on.
        _echo &= command != "AT E 0";
    };

    public Guid Id => Guid.Empty;
    public string Name => "Carista";
    public object NativeDevice => "00:11:22:33:44:55";
    public DeviceState State => DeviceState.Connected;
    public IReadOnlyList<AdvertisementRecord> AdvertisementRecords => null;
    public Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default) => Task.FromResult<IReadOnlyList<IService>>(new[] { this });
    /// <summary>
    /// Only the UART service id resolves, so any other lookup sees a missing service.
    /// </summary>
    public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default) => Task.FromResult<IService>(id == CaristaGattIdentifiers.UartGattServiceId ? this : null);
    public Task<ICharacteristic> GetCharacteristicAsync(Guid id) => Task.FromResult<ICharacteristic>(
        id == CaristaGattIdentifiers.UartGattCharacteristicSendId ? _send : id == CaristaGattIdentifiers.UartGattCharacteristicReceiveId ? _receive : null);
    public void Dispose() { }

    /// <summary>
    /// The manager side always reports this one connected device, and its scan and disconnect do
    /// nothing.
    /// </summary>
    public IDevice CaristaBluetoothDongle => this;
    public event EventHandler CaristaDongleDisconnected, CaristaDongleConnected;
    public Task DisconnectFromCaristaDongleAsync() => Task.CompletedTask;
    public Task StartScanForCaristaDongleAsync() => Task.CompletedTask;
    public Task<bool> ConnectToDeviceAsync() => Task.FromResult(true);

    sealed class Chr : ICharacteristic
    {
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        public Action<byte[]> Written;
        public byte[] Value { get; private set; }
        public void Notify(string text)
        {
            Value = Encoding.ASCII.GetBytes(text);
            // Subscribers read the text from Value, so Value is set before the event is raised.
            ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
        }
        /// <summary>
        /// Written runs synchronously, so the reply notifications arrive before the write task
        /// completes.
        /// </summary>
        public Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default) { Written?.Invoke(data); return Task.FromResult(0); }
        public Task StartUpdatesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public Task StopUpdatesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
        public Task<IReadOnlyList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default) => Task.FromResult<IReadOnlyList<IDescriptor>>(Array.Empty<IDescriptor>());
    }
}

public class ObdDongleTests
{
    [Fact]
    public async Task WithNoDongleInRange_ScanFindsNone_ConnectAndUartSetupFail()
    {
        // The real manager, which finds no dongle here.
        var carista = new CaristaBluetoothManager(NullLogger.Instance);

        await carista.StartScanForCaristaDongleAsync();

        Assert.Null(carista.CaristaBluetoothDongle);
        Assert.False(await carista.ConnectToDeviceAsync());
        await Assert.ThrowsAsync<UartException>(() => new UartBluetoothManager(carista, NullLogger.Instance).InitializeAsync());
    }

    [Fact]
    public async Task InitialSequenceAndPendingCodes_RunOverTheDonglesUart()
    {
        var dongle = new FakeElmDongle();
        var uart = new UartBluetoothManager(dongle, NullLogger.Instance);
        Assert.True(await uart.InitializeAsync());

        var init = await InitialConnectionFacade.ExecuteInitialCommandAsync(uart);

        Assert.True(init.Key);
        // The exact order the initial sequence must send. An extra, missing or reordered command
        // fails this.
        Assert.Equal(new[] { "AT D", "AT Z", "AT AT 1", "AT ST 62", "AT SP A 0", "AT E 0", "AT L 0", "AT S 0", "AT H 1", "AT SP A 6" }, dongle.Commands);
        Assert.Equal(new[] { "P0123", "P0456", "U0100" }, await CommandManager.ExecuteObd2Command07Async(uart, interpretCodes: true));
    }

    [Fact]
    public async Task ReplyWithoutPrompt_TimesOutAsFailure()
    {
        // The dongle stays silent, so no prompt ever arrives.
        var dongle = new FakeElmDongle { Answer = _ => null };
        // A short timeout keeps the failing wait quick.
        var uart = new UartBluetoothManager(dongle, NullLogger.Instance, TimeSpan.FromMilliseconds(100));
        await uart.InitializeAsync();

        Assert.False(await uart.ElmSetEchoOffAsync());
    }
}
