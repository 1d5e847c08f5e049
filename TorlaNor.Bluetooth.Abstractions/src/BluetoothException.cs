/*
 * Defines an exception type whose only content is a caller-supplied message.
 */
using System;

namespace TorlaNor.Bluetooth.Abstractions
{
	public class BluetoothException : Exception
	{
		/// <summary>
		/// Passes the message unchanged to the base Exception.
		/// </summary>
		public BluetoothException(string message) : base(message)
		{
		}
	}
}
