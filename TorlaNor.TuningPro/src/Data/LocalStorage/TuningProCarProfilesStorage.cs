/*
 * Car-profile storage that seeds the local database with one demo vehicle on top of the base
 * CarProfilesStorage. InsertDemoData overrides a base hook, queries the CarProfileV6 table through
 * the base connection, and writes through the base AddOrUpdateCarProfileAsync. The profile and its
 * product list are therefore stored by the base class logic.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Events;
using TorlaNor.Abstractions.Data;
using TorlaNor.Abstractions.Session;
using TorlaNor.Data.XForms.LocalStorage;
using TorlaNor.Data.XForms.LocalStorage.Models;

namespace TorlaNor.TuningPro.Data.LocalStorage
{
    public class TuningProCarProfilesStorage : CarProfilesStorage
    {
        public TuningProCarProfilesStorage(string fullDatabasePath, IUserSession userSession, IEventAggregator eventAggregator) : base(fullDatabasePath, userSession, eventAggregator)
        {
        }

        protected override async Task InsertDemoData()
        {
            // Seeds only when no demo profile with a null Tag exists, so repeated calls add no
            // duplicates. Demo profiles that carry a Tag are not counted.
            if (await DbConnection.Table<CarProfileV6>().Where(i => i.IsDemo && i.Tag == null).CountAsync() == 0)
            {
                var profile = new CarProfileV6()
                {
                    ProfileName = "GLE Coupe (C292)",
                    IsDefault = true,
                    Description = "",
                    IsDemo = true,
                };

                // The single product attached to the demo profile. Its eco, sport and race
                // mappings are 1, 2 and 3, and string fields with no demo value are set to empty
                // strings rather than null.
                var registeredProduct = new RegisteredProductV6()
                {
                    Cabel = "DM-C1632",
                    BluetoothAddress = "demoAddress",
                    CarId = "119939",
                    Engine = "GLE Coupe 43 AMG",
                    EngineDisplacement = "2996",
                    DeviceType = "tuning",
                    DiscoveryName = "Demo",
                    SerialNumber = "722222222222",
                    KwTuning = "320",
                    Manufacturer = "Mercedes-Benz",
                    MaxPower = "270",
                    MaxTorque = "520",
                    Model = "GLE Coupe (C292)",
                    PsSerie = "367",
                    PsTuning = "434",
                    TorqueTuning = "643",
                    DistributorInfoData = "",
                    IsGtin = false,
                    Gtin = "",
                    IsObd = false,
                    EcoMapping = 1,
                    SportMapping = 2,
                    RaceMapping = 3,
                    CalibrationExecuted = false,
                    SmartFeatureEnabled = false,
                    MacAddress = "",
                    MotorIdTorlaNor = "",
                    GpGroupId = "",
                    SoftwareFileName = ""
                };
                profile.Products = new List<RegisteredProductV6>()
                {
                    registeredProduct
                };
                // The profile and its product list are handed to the base class in one call.
                await AddOrUpdateCarProfileAsync(profile);
            }
        }
    }
}
