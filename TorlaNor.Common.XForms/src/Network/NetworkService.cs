/*
 * Reports whether the device has a network connection, using the Connectivity plugin.
 */
using Plugin.Connectivity;
using TorlaNor.Abstractions.Network;

namespace TorlaNor.Common.XForms.Network
{
    public class NetworkService : INetworkService
    {
        public bool IsNetworkEnabled()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
