/*
 * Holds the current user's session values. DemoModeChanged fires with the new value only when
 * IsInDemoMode actually changes, so setting the same value again raises nothing.
 */
using System;
using TorlaNor.Abstractions.Session;

namespace TorlaNor.Common.Session;

public class UserSession : IUserSession
{
    private bool _isInDemoMode;

    public event EventHandler<bool> DemoModeChanged;

    public bool IsInDemoMode
    {
        get => _isInDemoMode;
        set
        {
            if (_isInDemoMode == value)
            {
                return;
            }

            _isInDemoMode = value;

            DemoModeChanged?.Invoke(this, value);
        }
    }

    public string EnteredSerialNumber { get; set; }

    public string EnteredMacAddress { get; set; }

    public int? SelectedCarProfileId { get; set; }
}
