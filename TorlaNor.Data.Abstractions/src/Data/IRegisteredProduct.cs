/*
 * Describes one product registered to a car profile: device identity, Bluetooth and MAC addresses,
 * vehicle data, series and tuned power and torque figures, and the backend fields MotorIdTorlaNor,
 * GpGroupId, SoftwareFileName, Gtin and IsObd, which also appear on CarData.
 */
namespace TorlaNor.Data.Abstractions.Data
{
    public interface IRegisteredProduct
    {
        int Id { get; set; }
        string DeviceType { get; set; }
        string DiscoveryName { get; set; }
        string SerialNumber { get; set; }
        string BluetoothAddress { get; set; }
        string DistributorInfoData { get; set; }
        string CarId { get; set; }
        string Manufacturer { get; set; }
        string Model { get; set; }
        string Engine { get; set; }
        string EngineDisplacement { get; set; }
        /// <summary>
        /// Power and torque figures are strings, so any arithmetic on them needs parsing first.
        /// </summary>
        string MaxPower { get; set; }
        string MaxTorque { get; set; }
        string Cabel { get; set; }
        string KwTuning { get; set; }
        string TorqueTuning { get; set; }
        string PsSerie { get; set; }
        string PsTuning { get; set; }
        bool IsGtin { get; set; }
        string Gtin { get; set; }
        bool IsObd { get; set; }
        bool CalibrationExecuted { get; set; }
        bool SmartFeatureEnabled { get; set; }
        string MacAddress { get; set; }
        bool HasController { get; set; }
        string MotorIdTorlaNor { get; set; }
        string GpGroupId { get; set; }
        string SoftwareFileName { get; set; }
        int ChipId { get; set; }
        /// <summary>
        /// The three mapping values are plain ints with no range fixed here.
        /// </summary>
        int EcoMapping { get; set; }
        int SportMapping { get; set; }
        int RaceMapping { get; set; }
    }
}
