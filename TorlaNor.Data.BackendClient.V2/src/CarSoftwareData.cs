/*
 * Wraps the SoftwareInfo that GetCarSoftwareDataAsync builds from a decoded backend reply.
 */
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.BackendClient.V2;

public class CarSoftwareData : ICarSoftwareData
{
    public ISoftwareInfo Software { get; set; }
}
