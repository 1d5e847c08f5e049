using System;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the UartException.
    /// </summary>
    public class UartException : Exception
    {
        /// <summary>
        /// represents the UartException.
        /// </summary>
        public UartException(string message)
            : base(message)
        {
        }
    }
}
