/*
 * Describes one car as mutable properties: identity and engine figures, tuning values and file
 * names held as strings. Beside them sit nullable flags that can be left unset, a nested
 * distributor object, and an integer chip ID that defaults to 0.
 */
namespace TorlaNor.Abstractions.Data
{
    public interface ICarData
    {
        string CarId { get; set; }

        string Manufacturer { get; set; }

        string Model { get; set; }

        string Engine { get; set; }

        string EngineDisplacement { get; set; }

        string MaxPower { get; set; }

        string MaxTorque { get; set; }

        string Cabel { get; set; }

        string KwTuning { get; set; }

        string TorqueTuning { get; set; }

        string PsSerie { get; set; }

        string PsTuning { get; set; }

        bool? IsGtin { get; set; }

        string Gtin { get; set; }

        bool? IsObd { get; set; }

        IDistributorInfoData DistributorInfo { get; set; }

        bool? HasController { get; set; }

        string SoftwareFileName { get; set; }

        string MotorIdTorlaNor { get; set; }

        string GpGroupId { get; set; }
        int ChipId { get; set; }
    }
}
