/*
 * Gives a failed Bluetooth connection its own exception type, with the three usual constructors,
 * so callers can catch it separately.
 */
using System;

namespace TorlaNor.Common.Exceptions;

public class BluetoothConnectException : Exception
{
	public BluetoothConnectException()
	{
		
	}
	
	public BluetoothConnectException(string message)
		:base(message)
	{
		
	}
	
	public BluetoothConnectException(string message, Exception inner)
		: base(message, inner)
	{ }
}
