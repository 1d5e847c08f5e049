/*
 * Names two bypass routes; OverMicroController is 0, the default.
 */
namespace TorlaNor.ModuleApi.Common.Models
{
    public enum BypassMode
    {
        OverMicroController,
        OverBypass
    }
}
