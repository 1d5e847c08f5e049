/*
 * Mutable ICarData implementation that ToICarData fills from a backend V2 CarData. It has no
 * validation, so every value is whatever the converter or a caller assigns. Members the converter
 * never sets stay at their defaults.
 */
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.BackendClient.V2;

public class CarDataEx : ICarData
{
    public string               CarId              { get; set; }
    public string               Manufacturer       { get; set; }
    public string               Model              { get; set; }
    public string               Engine             { get; set; }
    public string               EngineDisplacement { get; set; }
    public string               MaxPower           { get; set; }
    public string               MaxTorque          { get; set; }
    /// <summary>
    /// The converter sets this to "", and the same holds for EngineDisplacement and MaxPower.
    /// </summary>
    public string               Cabel              { get; set; }
    /// <summary>
    /// Filled from the response's PerformanceKw, and PsTuning from PerformancePs.
    /// </summary>
    public string               KwTuning           { get; set; }
    /// <summary>
    /// ToICarData does not set this or PsSerie, so both stay null.
    /// </summary>
    public string               TorqueTuning       { get; set; }
    public string               PsSerie            { get; set; }
    public string               PsTuning           { get; set; }
    public bool?                IsGtin             { get; set; }
    public string               Gtin               { get; set; }
    public bool?                IsObd              { get; set; }
    public IDistributorInfoData DistributorInfo    { get; set; }
    public bool?                HasController      { get; set; }
    public string               SoftwareFileName   { get; set; }
    public string               MotorIdTorlaNor    { get; set; }
    public string               GpGroupId          { get; set; }

    /// <summary>
    /// Set to -1 by ToICarData when the response has no chip.
    /// </summary>
    public int ChipId { get; set; }
}
