using CommunityToolkit.Mvvm.Messaging.Messages;

namespace TorlaNor.Common.Maui.Messages;

/// <summary>
/// The <see cref="DisplayMainMenuNotifyMessage"/> class.
/// </summary>
/// <seealso cref="ValueChangedMessage{TValue}" />
public sealed class DisplayMainMenuNotifyMessage : ValueChangedMessage<bool>
{
    /// <summary>
    /// Carries whether the main menu should be shown (true) or hidden (false).
    /// </summary>
    public DisplayMainMenuNotifyMessage(bool value) : base(value)
    {
    }
}
