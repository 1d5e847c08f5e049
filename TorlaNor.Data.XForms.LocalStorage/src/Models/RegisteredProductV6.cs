/*
 * Stores one device registered to a car profile as its own SQLite row, joined to the owning
 * CarProfileV6 through CarProfileId. CarProfileV6 selects rows by DeviceType, so that value
 * decides whether a product counts as tuning, xlr or rx.
 */
using TorlaNor.Data.Abstractions.Data;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace TorlaNor.Data.XForms.LocalStorage.Models
{
    public class RegisteredProductV6 : IRegisteredProduct
    {
        /// <summary>
        /// Holds the Id of the owning profile; SQLiteNetExtensions uses it to join this row to its
        /// profile and to load CarProfile.
        /// </summary>
        [ForeignKey(typeof(CarProfileV6))]
        public int CarProfileId { get; set; }

        [ManyToOne]
        public CarProfileV6 CarProfile { get; set; }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Compared lowercased by CarProfileV6, so "XLR" and "xlr" are treated as the same device
        /// type.
        /// </summary>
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
        public bool SmartFeatureEnabled { get; set; }
        public int ChipId { get; set; }
        /// <summary>
        /// New instances start with 1, 3 and 5 for the three mappings unless a value is set or read
        /// from the row.
        /// </summary>
        public int EcoMapping { get; set; } = 1;
        public int SportMapping { get; set; } = 3;
        public int RaceMapping { get; set; } = 5;
    }
}
