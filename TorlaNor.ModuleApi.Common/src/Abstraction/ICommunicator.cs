/*
 * Transport contract that sends a sequence of byte packages and asynchronously returns the
 * response bytes.
 */
namespace TorlaNor.ModuleApi.Common.Abstraction;

public interface ICommunicator
{
    bool IsConnected { get; }
    Task<IEnumerable<byte>> SendDataWithResponseAsync(IEnumerable<IEnumerable<byte>> packages, CancellationToken cancellationToken = default);
}
