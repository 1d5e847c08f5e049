/*
 * Stores car profiles and their registered products in a local SQLite database through sqlite-net
 * and SQLiteNetExtensions. Every mode-aware query is limited to demo or real profiles by the
 * IsDemo column, which follows the user session's demo mode. The constructor opens the shared
 * connection and creates the V6 tables; InitAsync must then run to migrate older product tables
 * into the V6 schema and to seed the demo profiles. Adding, updating and deleting profiles each
 * run in a transaction and then publish RegisteredCarProfilesChangeEvent through Prism's event
 * aggregator. Most methods report exceptions to App Center Crashes and return false or null
 * instead of throwing.
 */
using Microsoft.AppCenter.Crashes;
using Prism.Events;
using TorlaNor.Abstractions.Session;
using TorlaNor.Common.XForms.Events;
using TorlaNor.Common.XForms.Localization;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.XForms.LocalStorage.Models;
using SQLite;
using SQLiteNetExtensions.Extensions;
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TorlaNor.Data.XForms.LocalStorage
{
    /// <summary>
    /// Repository over the CarProfileV6 and RegisteredProductV6 tables; one profile owns many
    /// products through RegisteredProductV6.CarProfileId.
    /// </summary>
    public class CarProfilesStorage : ICarProfilesRepository
    {
        /// <summary>
        /// Static, so every instance shares it; each constructor call assigns a new connection, and
        /// all methods then use the one opened last.
        /// </summary>
        protected static SQLiteAsyncConnection DbConnection;
        private readonly IEventAggregator _eventAggregator;

        public CarProfilesStorage(string fullDatabasePath, IUserSession userSession, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Keeps IsDemoMode in step with the session; until the first DemoModeChanged event it
            // stays false, so queries see only real profiles.
            userSession.DemoModeChanged += (sender, args) =>
            {
                IsDemoMode = args;
            };

            DbConnection = new SQLiteAsyncConnection(fullDatabasePath);

            // Wait blocks until both tables exist, so they are in place before any query runs and
            // before the upgrade steps copy rows into them.
            DbConnection.CreateTableAsync<CarProfileV6>().Wait();
            DbConnection.CreateTableAsync<RegisteredProductV6>().Wait();
        }

        /// <summary>
        /// Meant to run once after construction; it runs the schema upgrades and then seeds demo
        /// data, in that order.
        /// </summary>
        public Task InitAsync(CancellationToken cancellationToken = default)
        {
            return InitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Selects which set of profiles the queries see; it is either written into SQL as the
        /// literal 1 or 0 or compared in LINQ against IsDemo.
        /// </summary>
        public bool IsDemoMode { get; set; }

        public async Task<bool> ProductWithSerialNumberExistAsync(string serialNumber, CancellationToken cancellationToken = default)
        {
            try
            {
                // The inner join counts only products attached to a profile of the current mode,
                // so products with no profile never match; a null serial is bound as an empty
                // string and matches only products whose serial is empty.
                var sql = $"select count(*) from RegisteredProductV6 rp inner join CarProfileV6 cp on cp.Id=rp.CarProfileId where rp.SerialNumber = ? and cp.IsDemo={(IsDemoMode ? "1" : "0")}";
                var count = await DbConnection.ExecuteScalarAsync<int>(sql, serialNumber ?? string.Empty);

                return count > 0;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false, which callers cannot tell apart from
                // "no such product".
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<bool> HasCarProfileAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Counts only profiles of the current mode; in demo mode this is true once
                // InsertDemoData has seeded its profiles.
                var count = await DbConnection.Table<CarProfileV6>().Where(x => x.IsDemo == IsDemoMode).CountAsync();
                return count > 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<bool> HasRegisteredProductsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Counts products that belong to some profile of the current mode, through the
                // same join on CarProfileId as the serial-number check.
                var sql = $"select count(*) from RegisteredProductV6 rp inner join CarProfileV6 cp on cp.Id=rp.CarProfileId where rp.CarProfileId is not null and cp.IsDemo={(IsDemoMode ? "1" : "0")}";
                var count = await DbConnection.ExecuteScalarAsync<int>(sql);

                return count > 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<IList<ICarProfile>> GetAllProfilesAsync(bool loadProducts = false, bool orderByName = true, CancellationToken cancellationToken = default)
        {
            try
            {
                List<CarProfileV6> carProfiles;
                if (loadProducts)
                {
                    // With recursive set to false, only the direct children (the Products list)
                    // are loaded for each matching profile.
                    carProfiles = await DbConnection.GetAllWithChildrenAsync<CarProfileV6>(x => x.IsDemo == IsDemoMode, false, cancellationToken);
                }
                else
                {
                    carProfiles = await DbConnection.Table<CarProfileV6>().Where(x => x.IsDemo == IsDemoMode).ToListAsync();
                }

                // Sorting by ProfileName happens in memory after the query; on any exception the
                // method returns null rather than an empty list.
                return orderByName? carProfiles.OrderBy(x => x.ProfileName).ToList<ICarProfile>() : carProfiles.ToList<ICarProfile>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<ICarProfile> GetCarProfileByIdAsync(int id, bool loadProducts = false, CancellationToken cancellationToken = default)
        {
            try
            {
                CarProfileV6 carProfile;
                if (loadProducts)
                {
                    // Neither branch filters on IsDemo, so a profile of either kind can be
                    // returned by its id.
                    carProfile = await DbConnection.GetWithChildrenAsync<CarProfileV6>(id, false, cancellationToken);
                }
                else
                {
                    // Returns null when no profile has this id, leaving Products unloaded.
                    carProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.Id == id);
                }
                return carProfile;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<bool> AddOrUpdateCarProfileAsync(ICarProfile carProfile, CancellationToken cancellationToken = default)
        {
            try
            {
                // The default reset, the insert and the orphan cleanup commit together, or none of
                // them do if any step throws.
                await DbConnection.RunInTransactionAsync((dbConnection) =>
                {
                    // The interface value must really be a CarProfileV6; otherwise the cast throws
                    // inside the transaction and the method returns false.
                    var cp = (CarProfileV6)carProfile;
                    // Only a real profile marked default clears the default flag on the other real
                    // profiles, so saving through here leaves at most one real default; demo
                    // profiles are never reset here.
                    if (carProfile.IsDefault && !carProfile.IsDemo)
                    {
                        var sql = "update CarProfileV6 set IsDefault=0 where IsDemo=0";
                        dbConnection.Execute(sql);
                    }

                    // Writes the profile and its Products list together, replacing rows with the
                    // same primary key and setting each product's CarProfileId to the profile's
                    // id.
                    dbConnection.InsertOrReplaceWithChildren(cp);

                    // Deletes every product row with no CarProfileId across the whole table, not
                    // just for this profile, so unlinked products do not survive a save.
                    dbConnection.Execute("DELETE FROM RegisteredProductV6 WHERE CarProfileId is NULL");
                });

                // notify observers of changes to car profiles
                _eventAggregator.GetEvent<RegisteredCarProfilesChangeEvent>().Publish();

                // Reached only after the transaction has committed and the change event has been
                // published.
                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        public async Task<bool> DeleteCarProfileByIdAsync(int carProfileId, CancellationToken cancellationToken = default)
        {
            try
            {
                // Declared outside the lambda so the delete count made inside the transaction can
                // be read after it commits.
                var removedCarProfiles = 0;

                await DbConnection.RunInTransactionAsync((dbConnection) =>
                {
                    // Check if the CarProfile to be deleted is the Active Profile
                    var isActiveCarProfile = dbConnection.Table<CarProfileV6>().Any(x => x.Id == carProfileId && x.IsDefault && !x.IsDemo);

                    // Delete related products
                    dbConnection.Table<RegisteredProductV6>().Where(x => x.CarProfileId == carProfileId).Delete();
                    // Delete the car profile
                    removedCarProfiles = dbConnection.Table<CarProfileV6>().Where(x => x.Id == carProfileId).Delete();

                    // When the removed profile was the real default, the real profile with the
                    // lowest rowid becomes default; for example, with real profiles at rowids 1, 3
                    // and 5, deleting default 3 makes rowid 1 default. If no real profile remains,
                    // the update changes nothing.
                    if (isActiveCarProfile)
                    {
                        // Now we have to set another car profile as default
                        var anotherCarProfileIdSql = "update CarProfileV6 set IsDefault = '1' where id = (select Id from CarProfileV6 where isDemo = '0' order by rowId asc limit 1)";
                        dbConnection.Execute(anotherCarProfileIdSql);
                    }
                });

                // notify observers of changes to car profiles
                _eventAggregator.GetEvent<RegisteredCarProfilesChangeEvent>().Publish();

                // The change event is published even when nothing was removed; the result is false
                // when no profile had this id.
                return removedCarProfiles > 0;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// Has no catch, so database errors reach the caller, and it publishes no change event; a
        /// null id leaves everything unchanged.
        /// </summary>
        public async Task SetActiveCarProfileAsync(int? carProfileId, CancellationToken cancellationToken = default)
        {
            if (carProfileId == null)
            {
                return;
            }

            await DbConnection.RunInTransactionAsync((tran) =>
            {
                // If no profile of the current mode has this id, the first statement still clears
                // every default of that mode and the second sets none, leaving no active profile.
                var dectivateCarProfileSql = $"update CarProfileV6 set IsDefault=0 where IsDemo={(IsDemoMode ? "1" : "0")}";
                var activateCarProfileSql = $"update {nameof(CarProfileV6)} set IsDefault=1 where IsDemo={(IsDemoMode ? "1" : "0")} and Id={carProfileId}";
                // Clearing first and then setting ensures that exactly one profile of the current
                // mode stays default when the id matches.
                tran.Execute(dectivateCarProfileSql);
                tran.Execute(activateCarProfileSql);
            });
        }

        /// <summary>
        /// Returns the active CarProfile.
        /// </summary>
        /// <param name="loadProducts">True will also load associated products (<see cref="ICarProfile.Products"/> property), false will not load them and return null for that property.</param>
        /// <param name="cancellationToken">A cancellation token</param>
        /// <returns>The active Car Profile.</returns>
        public async Task<ICarProfile> GetActiveCarProfileAsync(bool loadProducts = true, CancellationToken cancellationToken = default)
        {
            try
            {
                ICarProfile carProfile = null;
                if (loadProducts)
                {
                    // Finds the default profile of the current mode first, then reloads it by id
                    // with its children, which takes two queries.
                    var activeProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.IsDefault && x.IsDemo == IsDemoMode);
                    if (activeProfile != null && activeProfile.Id != null)
                    {
                        carProfile = await DbConnection.GetWithChildrenAsync<CarProfileV6>(activeProfile.Id, false, cancellationToken);
                    }
                }
                else
                {
                    // Without loading children, the profile is returned straight from the table
                    // query; null when the current mode has no default profile.
                    carProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.IsDefault && x.IsDemo == IsDemoMode);
                }

                return carProfile;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the active Demo CarProfile.
        /// </summary>
        /// <param name="loadProducts">True will also load associated products (<see cref="ICarProfile.Products"/> property), false will not load them and return null for that property.</param>
        /// <param name="cancellationToken">A cancellation token</param>
        /// <returns>The active Car Profile.</returns>
        public async Task<ICarProfile> GetDemoActiveCarProfileAsync(bool loadProducts = true, CancellationToken cancellationToken = default)
        {
            // Always reads demo profiles whatever IsDemoMode is, and has no catch, so database
            // errors reach the caller.
            ICarProfile carProfile = null;
            if (loadProducts)
            {
                var activeProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.IsDefault && x.IsDemo);
                if (activeProfile?.Id != null)
                {
                    carProfile = await DbConnection.GetWithChildrenAsync<CarProfileV6>(activeProfile.Id, false, cancellationToken);
                }
            }
            else
            {
                carProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.IsDefault && x.IsDemo);
            }

            return carProfile;
        }

        /// <summary>
        /// Upgrades must come first: an upgrade step that finds an old table empties both V6
        /// tables, which would also wipe demo rows seeded before it.
        /// </summary>
        private async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            await ExecuteUpgrades();

            await InsertDemoData();
        }

        protected virtual async Task InsertDemoData()
        {
            // A string Tag compared with default means a null Tag, which marks the untagged demo
            // profile; the count check seeds it only when it is missing, so repeated InitAsync
            // calls add no duplicates.
            if (await DbConnection.Table<CarProfileV6>().Where(i => i.IsDemo == true && i.Tag == default).CountAsync() == 0)
            {
                // Made the default demo profile, so GetDemoActiveCarProfileAsync and demo mode
                // find it as the active one.
                var demoCarProfile = new CarProfileV6
                {
                    ProfileName = "GLE Coupe (C292)",
                    IsDefault = true,
                    Description = "",
                    IsDemo = true
                };

                var demoProduct = new RegisteredProductV6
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
                    HasController = false,
                    MotorIdTorlaNor = "",
                    GpGroupId = "",
                    SoftwareFileName = "",
                    ChipId = 0
                };

                // Differs from the first demo product only in DeviceType; both share one serial
                // number, so ProductWithSerialNumberExistAsync finds either.
                var demoProduct2 = new RegisteredProductV6
                {
                    Cabel = "DM-C1632",
                    BluetoothAddress = "demoAddress",
                    CarId = "119939",
                    Engine = "GLE Coupe 43 AMG",
                    EngineDisplacement = "2996",
                    DeviceType = "xlr",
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
                    HasController = false,
                    MotorIdTorlaNor = "",
                    GpGroupId = "",
                    SoftwareFileName = "",
                    ChipId = 0
                };

                // Saving through AddOrUpdateCarProfileAsync stores both products with the profile
                // and publishes the change event; because IsDemo is true, no real profile loses
                // its default flag.
                demoCarProfile.Products = new List<RegisteredProductV6> { demoProduct, demoProduct2 };
                await AddOrUpdateCarProfileAsync(demoCarProfile);
            }

            // The second demo profile is found by its Tag, so it is seeded separately from the
            // untagged one and can be added to databases that already hold it.
            if (await DbConnection.Table<CarProfileV6>().Where(i => i.IsDemo == true && i.Tag == "rx-demo").CountAsync() == 0)
            {
                // Not default, so the untagged demo profile stays the active one.
                var demoCarProfileRx = new CarProfileV6
                {
                    ProfileName = "Tesla Model 3 Performance",
                    IsDefault = false,
                    Description = "",
                    Tag = "rx-demo",
                    IsDemo = true
                };

                var demoProductRx = new RegisteredProductV6
                {
                    Cabel = "DM-C1632",
                    BluetoothAddress = "demoAddress",
                    CarId = "119939",
                    Engine = "Tesla 3",
                    EngineDisplacement = "2996",
                    DeviceType = "rx",
                    DiscoveryName = "Demo",
                    SerialNumber = "112222222222",
                    KwTuning = "320",
                    Manufacturer = "Tesla motors",
                    MaxPower = "270",
                    MaxTorque = "520",
                    Model = "Tesla 3",
                    PsSerie = "367",
                    PsTuning = "434",
                    TorqueTuning = "643",
                    DistributorInfoData = "",
                    IsGtin = false,
                    Gtin = "",
                    IsObd = false,
                    EcoMapping = 0,
                    SportMapping = 1,
                    RaceMapping = 3,
                    CalibrationExecuted = false,
                    SmartFeatureEnabled = false,
                    MacAddress = "",
                    HasController = false,
                    MotorIdTorlaNor = "",
                    GpGroupId = "",
                    SoftwareFileName = "",
                    ChipId = 0
                };

                demoCarProfileRx.Products = new List<RegisteredProductV6> { demoProductRx };
                await AddOrUpdateCarProfileAsync(demoCarProfileRx);
            }
        }

        /// <summary>
        /// One migration step: if the named old table exists, it replaces the whole contents of the
        /// V6 tables with rows read from it, inside a transaction so a failure rolls back the whole
        /// step.
        /// </summary>
        private async Task DatabaseUpgradeStepAsync(string initialTableName,
            string initialSqlSelectStatement,
            CancellationToken cancellationToken = default)
        {
            await DbConnection.RunInTransactionAsync((tran) =>
            {
                // Check if DB Table with the given name exists
                var count = tran.ExecuteScalar<int>($"SELECT count(*) FROM sqlite_master WHERE type='table' AND name='{initialTableName}'");
                if (count > 0)
                {
                    // Clear V6 Registered Product and Car Profile table
                    tran.Execute("delete from RegisteredProductV6 ");
                    tran.Execute("delete from CarProfileV6 ");

                    // These 32 columns must line up in order with the 32 values of each select
                    // statement passed in.
                    var productBaseColumns =
                        "(CarProfileId, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, CarId, Manufacturer, Model, Engine, EngineDisplacement, MaxPower, MaxTorque, Cabel, KwTuning, TorqueTuning, PsSerie, PsTuning, DistributorInfoData, IsGtin, IsObd, EcoMapping, SportMapping, RaceMapping, CalibrationExecuted, MacAddress, HasController, Gtin, MotorIdTorlaNor, GpGroupId, SmartFeatureEnabled, SoftwareFileName, ChipId) ";

                    if (initialTableName == "RegisteredProductV5")
                    {
                        // Select * copies real V5 profiles with their ids, so products'
                        // CarProfileId values still point to the right profiles; this relies on
                        // the two tables having the same column order.
                        tran.Execute("insert into CarProfileV6 select * from CarProfileV5 Where IsDemo='0'");

                        // The V5 select already names CarProfileId, so it has no placeholder and
                        // is not passed through string.Format.
                        var sql = "insert into RegisteredProductV6 " + productBaseColumns + " " + initialSqlSelectStatement;
                        tran.Execute(sql);
                        tran.Execute("drop table " + initialTableName);
                        // Both V5 tables are dropped after copying, so this step finds nothing to
                        // do on later runs.
                        tran.Execute("drop table CarProfileV5");
                    }
                    else
                    {
                        // migrate old schema v1-v4. Add a default car profile and assign them it: 

                        // 1. find car profile name, default to "Your Car"
                        string carProfileName = null;
                        // The first query filters on IsGtin; if the old table lacks that column
                        // the query throws, and the second tries again without it. A second
                        // failure is ignored, leaving the name null.
                        try
                        {
                            carProfileName = tran.ExecuteScalar<string>($"Select Model from {initialTableName} where DeviceType='tuning' and IsGtin='0' and IsDemo='0'");
                        }
                        catch
                        {
                            try
                            {
                                carProfileName = tran.ExecuteScalar<string>($"Select Model from {initialTableName} where DeviceType='tuning' and IsDemo='0'");
                            }
                            catch { }
                        }

                        if (string.IsNullOrEmpty(carProfileName))
                        {
                            // Falls back to the translated "YourCar" text when no tuning product
                            // supplied a model name.
                            carProfileName = TranslateManager.TranslateKey("YourCar", null);
                        }

                        var carProfile = new CarProfileV6
                        {
                            ProfileName = carProfileName,
                            IsDefault = true,
                            Description = string.Empty,
                            IsDemo = false,
                        };
                        // Insert fills the profile's auto-increment Id, which is read next to link
                        // the migrated products.
                        tran.Insert(carProfile);

                        var newCarProfileId = carProfile.Id;

                        // string.Format puts the new id in place of the placeholder, so every
                        // migrated product is attached to this one profile; with id 1 the select
                        // begins "select 1, DeviceType, ...".
                        tran.Execute("insert into RegisteredProductV6 " + productBaseColumns + " " + string.Format(initialSqlSelectStatement, newCarProfileId));
                        // Dropping the old table makes this step a no-op on later runs.
                        tran.Execute("drop table " + initialTableName);
                    }
                }
            });
        }

        private async Task ExecuteUpgrades(CancellationToken cancellationToken = default)
        {
            // Template for the oldest schemas: the placeholder becomes the new profile id, and
            // numeric columns are cast to text. Constants fill the columns these schemas lack:
            // empty text for distributor data, MAC, GTIN, motor id, group id and software file
            // name; 0 for IsGtin and IsObd; 1, 3 and 6 for the eco, sport and race mappings; false
            // for the three flags; and -1 for ChipId.
            var selectFromOld_V6New =
                "select {0}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), '', 0, 0, 1, 3, 6, false, '', false, '', '', '', false, '', -1 ";

            // Steps run from oldest to newest, each in its own transaction; if several old tables
            // exist, each later step empties the V6 tables again, so the newest old table present
            // decides the result.
            await DatabaseUpgradeStepAsync("RegisteredProduct", selectFromOld_V6New + "from RegisteredProduct where IsDemo='0'");
            await DatabaseUpgradeStepAsync("RegisteredProductV1", selectFromOld_V6New + "from RegisteredProductV1 where IsDemo='0'");
            await DatabaseUpgradeStepAsync("RegisteredProductV2", selectFromOld_V6New + "from RegisteredProductV2 where IsDemo='0'");

            // V3 already carries DistributorInfoData and IsGtin, so those are copied instead of
            // filled with constants.
            await DatabaseUpgradeStepAsync("RegisteredProductV3", "select {0}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), DistributorInfoData, IsGtin, 0, 1, 3, 6, false, '', false, '', '', '', false, '', -1 from RegisteredProductV3 where IsDemo='0'");

            // V4 also carries IsObd; the mappings and later columns still get the same constants.
            await DatabaseUpgradeStepAsync("RegisteredProductV4", "select {0}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), DistributorInfoData, IsGtin, IsObd, 1, 3, 6, false, '', false, '', '', '', false, '', -1 from RegisteredProductV4 where IsDemo='0'");

            // From v5 to v6.
            var fromOldCarProfile = "from RegisteredProductV5 rp5 INNER JOIN CarProfileV5 cp5 ON rp5.CarProfileId = cp5.Id Where cp5.IsDemo = '0'";
            // V5 keeps its own mapping values and profile ids, and the join copies only products
            // that belong to real V5 profiles.
            await DatabaseUpgradeStepAsync("RegisteredProductV5", $"select CarProfileId, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), DistributorInfoData, IsGtin, IsObd, EcoMapping, SportMapping, RaceMapping, false, '', false, '', '', '', false, '', -1 {fromOldCarProfile}");
        }
    }
}
