/*
 * Message-only exception thrown when the adapter's reply text reports a failure.
 */
using System;

namespace TorlaNor.Obd2.Common
{
    public class UartException : Exception
    {
        public UartException(string message) : base(message) { }
    }
}
