/*
 * Reports the network as enabled only when Connectivity reports full internet access, so
 * constrained or local-only access counts as off.
 */
using TorlaNor.Abstractions.Network;
using Microsoft.Maui.Networking;

namespace TorlaNor.Common.Maui.Network;

public class NetworkService : INetworkService
{
    public bool IsNetworkEnabled()
    {
        return Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
