using System;

namespace TorlaNor.Abstractions.Session
{
    /// <summary>
    /// What the running app remembers between pages: demo mode, the serial number and MAC address
    /// the user entered, and the car profile being edited.
    /// </summary>
    public interface IUserSession
    {
        event EventHandler<bool> DemoModeChanged;

        bool IsInDemoMode { get; set; }

        string EnteredSerialNumber { get; set; }

        string EnteredMacAddress { get; set; }

        int? SelectedCarProfileId { get; set; }
    }
}
