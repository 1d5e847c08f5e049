/*
 * Wraps one ISoftwareInfo that describes a config file for software.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface ICarSoftwareData
    {
        ISoftwareInfo Software { get; set; }
    }
}
