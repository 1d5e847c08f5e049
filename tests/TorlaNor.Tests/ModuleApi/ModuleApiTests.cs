/*
 * Drives TorlaNorModuleApi through a CommunicationManager over FakeModule, an in-memory
 * ICommunicator that checks each outgoing frame and builds its replies with the same
 * CommandDataFactory framing. Each test sets FakeModule.Answer to play the module's side. It then
 * checks how the API frames commands and how it turns replies, CRC faults and error frames into
 * results and messages.
 */
using TorlaNor.ModuleApi.Common;
using TorlaNor.ModuleApi.Common.Abstraction;
using TorlaNor.ModuleApi.Common.Constants;
using TorlaNor.ModuleApi.Common.Models;

namespace TorlaNor.Tests.ModuleApi;

/// <summary>A module on the far side of the link: checks each frame's CRC and answers in the same framing.</summary>
internal class FakeModule : ICommunicator
{
    /// <summary>
    /// Receives the command byte and the frame's data bytes; the first byte of the returned array
    /// becomes the reply's command and the rest its data.
    /// </summary>
    public Func<byte, byte[], byte[]> Answer;
    public byte[] LastFrame;
    public bool CorruptCrc;

    public bool IsConnected => true;

    public Task<IEnumerable<byte>> SendDataWithResponseAsync(IEnumerable<IEnumerable<byte>> packages, CancellationToken cancellationToken = default)
    {
        // Packages are joined into one frame and kept in LastFrame, so tests can check the command
        // byte that was sent.
        var frame = LastFrame = packages.SelectMany(p => p).ToArray();
        // The frame is read as start byte 0xAA, a total length byte, the command, the data, then
        // two trailing bytes; a length of 8 gives 3 data bytes at offsets 3 to 5.
        Assert.Equal(0xAA, frame[0]);
        Assert.True(Crc.VerifyCrc(frame, frame[1] - 2), "command CRC");
        var reply = Answer(frame[2], frame.Skip(3).Take(frame[1] - 5).ToArray());
        // Only the first package of the built reply is returned.
        var bytes = CommandDataFactory.CreateCommandPackages(CommandDataFactory.CreateCommandBuffer(reply[0], reply[1..])).First().ToArray();
        // Flipping bits in the byte at length minus two damages the reply's first trailing byte,
        // so the API's CRC check on the reply fails.
        if (CorruptCrc) bytes[bytes[1] - 2] ^= 0x5A;
        return Task.FromResult<IEnumerable<byte>>(bytes);
    }
}

public class ModuleApiTests
{
    private static (TorlaNorModuleApi, FakeModule) Connect()
    {
        var module = new FakeModule();
        return (new TorlaNorModuleApi(new CommunicationManager(module, null)), module);
    }

    [Fact]
    public async Task SetAndReadValetMode_FramesCommandAndParsesReplies()
    {
        var (api, module) = Connect();
        byte valet = 0;
        module.Answer = (cmd, data) =>
        {
            // The set command stores the flag byte and answers FF FF, which the API reports as
            // Success. The read command echoes 0x6A with the stored flag, so after setting true
            // the read parses as true.
            if (cmd == 0x69) { valet = data[0]; return [0xFF, 0xFF]; }
            return cmd == 0x6A ? [0x6A, valet] : [0xFF, 0x00];
        };

        var set = await api.SetValetModeXlrAsync(true);
        Assert.Equal(ErrorMessages.Success, set.Message);
        Assert.Equal(0x69, module.LastFrame[2]);

        var get = await api.IsValetEnabledXlrAsync();
        Assert.Equal(ErrorMessages.Success, get.Message);
        Assert.True(get.Data);
    }

    [Fact]
    public async Task ConfirmedObdErrors_AreDecodedToDtcText()
    {
        var (api, module) = Connect();
        // The expected text matches the standard OBD-II code packing: 0x0123 has top bits 00,
        // giving P0123, and 0x9100 has top bits 10 (B) followed by digits 1, 1, 0, 0, giving
        // B1100.
        module.Answer = (cmd, data) => [0x5D, 2, 0x01, 0x23, 0x91, 0x00];

        var errors = await api.GetObdConfirmedErrorsAsync();

        Assert.Equal(new[] { "P0123", "B1100" }, errors.Data);
    }

    [Fact]
    public async Task ReplyWithBadCrc_IsReportedAsCrcError()
    {
        var (api, module) = Connect();
        module.Answer = (cmd, data) => [0x6A, 1];
        module.CorruptCrc = true;

        var get = await api.IsValetEnabledXlrAsync();

        Assert.Equal(ErrorMessages.CrcErrorReceived, get.Message);
    }

    [Fact]
    public async Task ModuleErrorFrame_IsTranslatedToItsMessage()
    {
        var (api, module) = Connect();
        // The API maps an FF FD reply to ParameterError rather than treating it as data.
        module.Answer = (cmd, data) => [0xFF, 0xFD];

        var set = await api.SetValetModeXlrAsync(true);

        Assert.Equal(ErrorMessages.ParameterError, set.Message);
    }

    [Fact]
    public async Task EngineAlgorithm_ReadsBackInTheLayoutItIsSetWith()
    {
        var (api, module) = Connect();
        byte[] stored = null;
        module.Answer = (cmd, data) =>
        {
            // Only the first four data bytes of the set frame are stored and echoed for the read,
            // so channel, lower trigger and type must round-trip within those four bytes.
            if (cmd == 0x46) { stored = data[..4]; return [0xFF, 0xFF]; }
            return [0x47, .. stored];
        };

        await api.SetEngineAlgorithmAsync(new EngineAlgorithm { Channel = 2, LowerTrigger = 800, Type = 5 });
        var get = await api.GetEngineAlgorithmAsync();

        Assert.Equal((2, 800, 5), (get.Data.Channel, get.Data.LowerTrigger, get.Data.Type));
    }
}
