using CommunityToolkit.Mvvm.Messaging.Messages;

namespace TorlaNor.ViewModels;

/// <summary>
/// Carries the new number of OBD errors; the side menu rebuilds its error item from it.
/// </summary>
public sealed class NewObdErrorRegisteredChangeNotifyMessage : ValueChangedMessage<int>
{
    public NewObdErrorRegisteredChangeNotifyMessage(int value) : base(value)
    {
    }
}

/// <summary>
/// Sent when the user leaves the master page. Has no payload.
/// </summary>
public sealed record MasterPageOnNavigatedFromNotifyMessage;
