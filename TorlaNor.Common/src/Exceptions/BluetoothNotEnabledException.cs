/*
 * Gives Bluetooth being switched off its own exception type, with the three usual constructors, so
 * callers can catch it separately.
 */
using System;

namespace TorlaNor.Common.Exceptions;

public class BluetoothNotEnabledException : Exception
{
	public BluetoothNotEnabledException()
	{
		
	}
	
	public BluetoothNotEnabledException(string message)
		:base(message)
	{
		
	}
	
	public BluetoothNotEnabledException(string message, Exception inner)
		: base(message, inner)
	{ }
}
