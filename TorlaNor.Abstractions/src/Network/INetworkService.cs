/*
 * Reports as a bool whether the network is enabled.
 */
namespace TorlaNor.Abstractions.Network
{
    public interface INetworkService
    {
        bool IsNetworkEnabled();
    }
}
