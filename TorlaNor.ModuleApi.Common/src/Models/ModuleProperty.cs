/*
 * Internal property codes with fixed, gapped values; None is 0, the default.
 */
namespace TorlaNor.ModuleApi.Common.Models
{
    internal enum ModuleProperty
    {
        None = 0,
        Date = 2,
        Creator = 3,
        SoftwareVersion = 4,
        ChannelConnection = 16,
        ChannelComment = 32,
        GlobalComment = 48
    }
}
