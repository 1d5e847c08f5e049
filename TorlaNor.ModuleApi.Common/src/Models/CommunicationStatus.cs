/*
 * Two link states; Disconnected is 0 and so the default.
 */
namespace TorlaNor.ModuleApi.Common.Models
{
    public enum CommunicationStatus
    {
        Disconnected,
        Connected
    }
}
