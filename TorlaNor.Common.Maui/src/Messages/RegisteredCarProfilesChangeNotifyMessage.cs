/*
 * Carries no data, so receivers react to the message type alone.
 */
namespace TorlaNor.Common.Maui.Messages;

public sealed record RegisteredCarProfilesChangeNotifyMessage;
