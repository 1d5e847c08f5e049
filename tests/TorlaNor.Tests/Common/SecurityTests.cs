/*
 * Checks the config-file encryption path, the chained V2 engine and the serial-to-PIN helper. The
 * encryption tests share one 16-byte key and decrypt with a second engine built from the same key,
 * as the module would.
 */
using TorlaNor.Common.Helpers;
using TorlaNor.Common.Security;

namespace TorlaNor.Tests.Common;

public class SecurityTests
{
    private static readonly byte[] Key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();

    [Fact]
    public void ConfigFileIsPaddedToFramesAndEncryptedChainedSoTheModuleCanDecryptIt()
    {
        // The config has a 4-byte first line and a second line of 17 bytes of AB.
        var manager = new ConfigFileCryptoManager { RawConfigFile = "00 11 22 33\n" + string.Concat(Enumerable.Repeat("AB", 17)) };
        manager.Process(new TorlaNorEncryptionEngine(new TorlaNorAes { GlobalKey = Key }));

        // 4 bytes pad to one frame, 17 bytes to two.
        Assert.Equal(3, manager.CryptedBuffer.Count);

        var module = new TorlaNorEncryptionEngine(new TorlaNorAes { GlobalKey = Key });
        var first = module.Decrypt(manager.CryptedBuffer[0]);
        // The 4 bytes are zero-padded to a full 16-byte frame.
        Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33 }.Concat(new byte[12]), first);
        Assert.Equal(Enumerable.Repeat((byte)0xAB, 16), module.Decrypt(manager.CryptedBuffer[1]));
    }

    [Fact]
    public void EmptyConfigFileIsRefused()
    {
        var manager = new ConfigFileCryptoManager();
        // With RawConfigFile never set, processing throws NullReferenceException.
        Assert.Throws<NullReferenceException>(() => manager.Process(new TorlaNorEncryptionEngine(new TorlaNorAes { GlobalKey = Key })));
    }

    [Fact]
    public void V2EngineRoundTripsAndResetsItsIvs()
    {
        var sender = new TorlaNorEncryptionEngineV2(new TorlaNorAes { GlobalKey = Key });
        var receiver = new TorlaNorEncryptionEngineV2(new TorlaNorAes { GlobalKey = Key });
        var data = Enumerable.Range(0, 16).Select(i => (byte)i).ToArray(); // one module frame

        var once = sender.Encrypt(data);
        Assert.Equal(data, receiver.Decrypt(once));

        // Chained: the same data encrypts differently until the IV is reset.
        Assert.NotEqual(once, sender.Encrypt(data));
        // Resetting restarts the chain, so the next encryption matches the first.
        sender.ResetEncryptionIv();
        Assert.Equal(once, sender.Encrypt(data));
    }

    [Theory]
    [InlineData("6012345678901", "678901")]
    [InlineData("601234567890", null)]
    [InlineData("60123456789AB", null)]
    [InlineData("", null)]
    public void SerialNumberToPinTakesTheLastSixDigitsOfAValidSerial(string serial, string pin)
    {
        // Thirteen digits give the last six. Twelve digits, non-digits or an empty string give
        // null.
        Assert.Equal(pin, serial.SerialNumberToPin());
    }
}
