/*
 * Contract for sending one command byte with a byte payload, optionally encrypted, and getting the
 * reply bytes, plus two nullable conversion delegates, one over the package list and one over a
 * byte sequence.
 */
namespace TorlaNor.ModuleApi.Common.Abstraction;

public interface ITorlaNorCommunicationManager
{
    Task<byte[]> SendCommandAndGetResponseAsync(byte command, byte[] data, CancellationToken cancellationToken = default,
        bool useEncryption = false);

    Func<IEnumerable<IEnumerable<byte>>, IEnumerable<IEnumerable<byte>>>? PreSendDataConversion { get; set; }
    Func<IEnumerable<byte>, IEnumerable<byte>>? PostSendDataConversion { get; set; }
}
