using System;

namespace TorlaNor.Bluetooth.Abstractions
{
    /// <summary>
    /// represents the OnOffEventArgs.
    /// </summary>
    public class OnOffEventArgs : EventArgs
    {
        /// <summary>
        /// represents the OnOffEventArgs.
        /// </summary>
        public OnOffEventArgs(bool? onOff)
        {
            // Null passes through unchanged, so handlers must treat it as a third state separate
            // from on and off.
            OnOff = onOff;
        }

        /// <summary>
        /// represents the OnOff status.
        /// </summary>
        public bool? OnOff { get; set; }
    }
}
