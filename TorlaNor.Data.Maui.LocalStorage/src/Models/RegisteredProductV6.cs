/*
 * SQLite row for one product registered to a car profile, linked to its profile by CarProfileId
 * and the many-to-one CarProfile navigation. DeviceType is the value CarProfileV6 lowercases and
 * compares against "tuning", "xlr" or "rx" to find, check and delete products. The three mapping
 * integers start at the TuningConstants initial modes rather than zero when an instance is
 * created.
 */
using SQLite;
using SQLiteNetExtensions;
using SQLiteNetExtensions.Attributes;
using TorlaNor.Common.Helpers;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Common.Constants;

namespace TorlaNor.Data.Maui.LocalStorage.Models;

public class RegisteredProductV6 : IRegisteredProduct
{
  [PrimaryKey, AutoIncrement]
  public int Id { get; set; }
  /// <summary>
  /// Foreign key column the relation attributes use to load this row into a CarProfileV6's Products
  /// list and to save it under that profile.
  /// </summary>
  [ForeignKey(typeof(CarProfileV6))]
  public int CarProfileId { get; set; }

  [ManyToOne]
  public CarProfileV6 CarProfile { get; set; }

  public string DeviceType { get; set; }
  public string DiscoveryName { get; set; }
  public string SerialNumber { get; set; }
  public string BluetoothAddress { get; set; }
  public string CarId { get; set; }
  public string Manufacturer { get; set; }
  public string Model { get; set; }
  public string Engine { get; set; }
  public string EngineDisplacement { get; set; }
  public string MaxPower { get; set; }
  public string MaxTorque { get; set; }
  public string Cabel { get; set; }
  public string KwTuning { get; set; }
  public string TorqueTuning { get; set; }
  public string PsSerie { get; set; }
  public string PsTuning { get; set; }
  public bool IsGtin { get; set; }
  public bool IsObd { get; set; }
  public string DistributorInfoData { get; set; }
  public string SoftwareFileName { get; set; }
  public bool CalibrationExecuted { get; set; }
  public string MacAddress { get; set; }
  public bool HasController { get; set; }
  public string Gtin { get; set; }
  public string MotorIdTorlaNor { get; set; }
  public string GpGroupId { get; set; }
  public int EcoMapping { get; set; } = TuningConstants.InitialEcoMode;
  public int SportMapping { get; set; } = TuningConstants.InitialSportMode;
  public int RaceMapping { get; set; } = TuningConstants.InitialRaceMode;
  public bool SmartFeatureEnabled { get; set; }
  public int ChipId { get; set; }
}
