/*
 * Bridges the module API's communicator interface to a Bluetooth proxy. Connection state is read
 * from the proxy's device, and each request goes out through the proxy's
 * SendBytesWithResponseAsync, followed by a fixed pause before the reply is returned.
 */
using Plugin.BLE.Abstractions;
using TorlaNor.Bluetooth.Abstractions.Devices;
using TorlaNor.Common.Constants;
using TorlaNor.ModuleApi.Common.Abstraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Bluetooth.Gen3
{
    public class BleCommunicator : ICommunicator
    {
        private IBaseBluetoothDevice? _torlanorBluetoothProxy;

        public BleCommunicator(IBaseBluetoothDevice torlanorBluetoothProxy)
        {
            _torlanorBluetoothProxy = torlanorBluetoothProxy;
        }

        /// <summary>
        /// False when the proxy or its device is null, or when the device is in any state other
        /// than Connected.
        /// </summary>
        public bool IsConnected => _torlanorBluetoothProxy?.Device?.State == DeviceState.Connected;

        /// <summary>
        /// Throws when packages is empty, because the first element is read by index.
        /// </summary>
        public async Task<IEnumerable<byte>> SendDataWithResponseAsync(IEnumerable<IEnumerable<byte>> packages, CancellationToken cancellationToken = default)
        {
            // the packages approach is not supported, only the first package is sent.
            var responseBytes = await _torlanorBluetoothProxy!.SendBytesWithResponseAsync(packages.ToArray()[0].ToArray(), cancellationToken);
            // The pause starts after the reply arrives and ignores the cancellation token.
            await Task.Delay(Common.Constants.TimeoutConstants.BetweenBleCommandsAwaitTimeout);
            return responseBytes;
        }
    }
}
