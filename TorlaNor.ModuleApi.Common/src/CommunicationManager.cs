/*
 * Sends one command and returns the raw reply. It builds the framed buffer and packages through
 * CommandDataFactory, optionally encrypts each package, runs them through the settable pre-send
 * hook and hands them to the communicator. The reply is decrypted as one block when encryption is
 * on, then passed through the post-send hook.
 */
using TorlaNor.ModuleApi.Common.Abstraction;

namespace TorlaNor.ModuleApi.Common;
public class CommunicationManager : ITorlaNorCommunicationManager
{
    private readonly ICommunicator _communicator;
    private readonly ITorlaNorEncryptionEngine _encryptionEngine;

    public CommunicationManager(ICommunicator communicator, ITorlaNorEncryptionEngine encryptionEngine)
    {
        _communicator = communicator;
        _encryptionEngine = encryptionEngine;
    }

    public async Task<byte[]> SendCommandAndGetResponseAsync(byte command, byte[] data, CancellationToken cancellationToken = default, bool useEncryption = false)
    {
        // Null hooks are replaced by identity functions on first use, so both properties stay set
        // after any call.
        PreSendDataConversion ??= (x) => x;
        PostSendDataConversion ??= (x) => x;

        var commandBuffer = CommandDataFactory.CreateCommandBuffer(command, data);
        var commandPackages = CommandDataFactory.CreateCommandPackages(commandBuffer);

        if (useEncryption)
        {
            // Select is deferred, so Encrypt runs when the pre-send hook or communicator
            // enumerates the packages, once per enumeration.
            commandPackages = commandPackages.Select(x => _encryptionEngine.Encrypt(x.ToArray()));
        }

        commandPackages = PreSendDataConversion(commandPackages);

        cancellationToken.ThrowIfCancellationRequested();

        IEnumerable<byte> responseBytes = await _communicator.SendDataWithResponseAsync(commandPackages, cancellationToken);

        // A null or empty reply returns an empty array without decrypting or calling the post-send
        // hook.
        if (responseBytes == null || !responseBytes.Any())
        {
            return Array.Empty<byte>();
        }

        if (useEncryption)
        {
            responseBytes = _encryptionEngine.Decrypt(responseBytes.ToArray());
        }

        responseBytes = PostSendDataConversion(responseBytes);


        return responseBytes.ToArray();
    }

    // used to convert pre and post sending data.
    public Func<IEnumerable<IEnumerable<byte>>, IEnumerable<IEnumerable<byte>>>? PreSendDataConversion { get; set; }
    public Func<IEnumerable<byte>, IEnumerable<byte>>? PostSendDataConversion { get; set; }
}
