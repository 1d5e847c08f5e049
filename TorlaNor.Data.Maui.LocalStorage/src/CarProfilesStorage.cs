/*
 * Stores car profiles and their registered products in a local SQLite database, keeping a real set
 * and a demo set apart through the IsDemo column. The constructor opens the shared connection and
 * ensures the current tables exist. InitAsync then copies data from any legacy table layout into
 * those tables and seeds the demo profiles. Reads filter by IsDemoMode, which follows the user
 * session's DemoModeChanged event. Writes run inside transactions and send
 * RegisteredCarProfilesChangeNotifyMessage on success. Most methods report exceptions to AppCenter
 * Crashes and the logger, then return false or null instead of throwing.
 */
using System.Linq.Expressions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.Session;
using TorlaNor.Common.Maui.Messages;
using TorlaNor.Data.Abstractions.Data;
using TorlaNor.Data.Maui.LocalStorage.Models;
using SQLite;
using SQLiteNetExtensions.Extensions;
using SQLiteNetExtensionsAsync.Extensions;
using TorlaNor.Common.Constants;

namespace TorlaNor.Data.Maui.LocalStorage;

public class CarProfilesStorage : ICarProfilesRepository
{
    /// <summary>
    /// Static, so every instance shares one connection, and each new instance replaces it for all
    /// existing ones. It is protected so derived classes overriding InsertDemoData can reach it.
    /// </summary>
    protected static SQLiteAsyncConnection DbConnection = null!;

    private readonly IMessenger _messenger;
    /// <summary>
    /// Every use goes through ?., so a null logger only suppresses logging, whereas _messenger is
    /// called directly.
    /// </summary>
    private readonly ILogger _logger;

    // Register for DemoMode change
    public CarProfilesStorage(string fullDatabasePath, IUserSession userSession, IMessenger messenger, ILogger logger)
    {
        _messenger = messenger;
        _logger = logger;
        // IsDemoMode stays false until the session raises DemoModeChanged; queries read the flag
        // at call time, so a switch affects the next call without reloading anything.
        userSession.DemoModeChanged += (_ , args) => IsDemoMode = args;

        // With storeDateTimeAsTicks, DateTime values are written as tick integers rather than
        // text.
        DbConnection = new SQLiteAsyncConnection(fullDatabasePath, storeDateTimeAsTicks: true);
        // Blocking with Wait makes the tables exist before the constructor returns, so the
        // repository methods can query them even before InitAsync has run.
        DbConnection.CreateTableAsync<CarProfileV6>().Wait();
        DbConnection.CreateTableAsync<RegisteredProductV6>().Wait();
    }

    /// <summary>
    /// Legacy-table upgrades and demo seeding happen only through this call; the constructor only
    /// creates the current tables.
    /// </summary>
    public Task InitAsync(CancellationToken cancellationToken = default)
    {
        return this.InitializeAsync(cancellationToken);
    }

    /// <summary>
    /// The demo-aware queries compare against this flag; GetCarProfileByIdAsync and
    /// GetDemoActiveCarProfileAsync do not use it.
    /// </summary>
    public bool IsDemoMode { get; set; }
    
    public async Task<bool> ProductWithSerialNumberExistAsync(string serialNumber, CancellationToken cancellationToken = default)
    {
        try
        {
            // The demo flag is written into the SQL as the literal 1 or 0, while the serial number
            // is bound through the ? parameter. The inner join skips products whose CarProfileId
            // matches no profile, so unassigned products never count.
            string query = $"select count(*) from {nameof(RegisteredProductV6)} rp inner join {nameof(CarProfileV6)} cp on cp.Id=rp.CarProfileId where rp.SerialNumber = ? and cp.IsDemo={(IsDemoMode ? "1" : "0")}";

            // A null serial number is bound as an empty string. Any count above zero yields true.
            return await DbConnection.ExecuteScalarAsync<int>(query, serialNumber ?? string.Empty) > 0;
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            _logger?.LogError(ex, "Error executing ProductWithSerialNumberExistAsync");
        }

        return false;
    } 
    
    public async Task<bool> HasCarProfileAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // Counts only profiles in the current mode: with IsDemoMode false, the seeded demo
            // profiles are ignored.
            return await DbConnection.Table<CarProfileV6>().Where(x => x.IsDemo == IsDemoMode).CountAsync() > 0;
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            _logger?.LogError(ex, "Error executing HasCarProfileAsync");
        }

        return false;
    }

    public async Task<bool> HasRegisteredProductsAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            string query = $"select count(*) from {nameof(RegisteredProductV6)} rp inner join {nameof(CarProfileV6)} cp on cp.Id=rp.CarProfileId where rp.CarProfileId is not null and cp.IsDemo={(IsDemoMode ? "1" : "0")}";

            // Same join as ProductWithSerialNumberExistAsync but without a serial filter, so it
            // answers whether the current mode's profiles own any product at all.
            return await DbConnection.ExecuteScalarAsync<int>(query) > 0;
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            _logger?.LogError(ex, "Error executing HasRegisteredProductsAsync");
        }

        return false;
    }

    public async Task<IList<ICarProfile>?> GetAllProfilesAsync(bool loadProducts = false, bool orderByName = true, CancellationToken cancellationToken = default)
    {
        try
        {
            // With loadProducts, the SQLite-Net Extensions call also fills each profile's related
            // products; otherwise only the profile rows are read.
            var carProfiles = loadProducts ? await DbConnection.GetAllWithChildrenAsync<CarProfileV6>(x => x.IsDemo == this.IsDemoMode, cancellationToken: cancellationToken) :
                await DbConnection.Table<CarProfileV6>().Where(x => x.IsDemo == this.IsDemoMode).ToListAsync();

            // Sorted by ProfileName ascending when asked. ToList<ICarProfile> exposes the concrete
            // rows through the interface. No matching rows gives an empty list, while null is
            // returned only on an exception.
            return orderByName ? carProfiles.OrderBy(x => x.ProfileName).ToList<ICarProfile>() : carProfiles.ToList<ICarProfile>();
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            _logger?.LogError(ex, "Error executing GetAllProfilesAsync");
        }

        return null;
    }

    public async Task<ICarProfile?> GetCarProfileByIdAsync(int id, bool loadProducts = false, CancellationToken cancellationToken = default)
    {
        try
        {
            // Looks up by primary key alone, so a demo profile is returned even in real mode.
            // Without loadProducts, FirstOrDefaultAsync yields null when no row has that id.
            return loadProducts ? await DbConnection.GetWithChildrenAsync<CarProfileV6>(id, cancellationToken: cancellationToken) :
                await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.Id == id);
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            _logger?.LogError(ex, "Error executing GetCarProfileByIdAsync");
        }

        return null;
    }

    public async Task<bool> AddCarProfileAsync(ICarProfile carProfile, CancellationToken cancellationToken = default)
    {
        try
        {
            // The callback runs synchronously on the connection inside one transaction, so the
            // default reset, the insert and the cleanup commit or roll back together.
            await DbConnection.RunInTransactionAsync(dbConnection =>
            {
                // The cast requires the concrete CarProfileV6 type; any other ICarProfile throws
                // InvalidCastException, which the catch turns into false.
                var cp = (CarProfileV6)carProfile;

                // Only a real default profile clears the default flag on the other real profiles;
                // demo profiles never touch it. Example: adding a real default profile while real
                // profile 3 is default leaves 3 with IsDefault 0.
                if (carProfile.IsDefault && carProfile.IsDemo == false)
                {
                    // Set all other to false
                    string query = $"update {nameof(CarProfileV6)} set {nameof(ICarProfile.IsDefault)}=0 where {nameof(ICarProfile.IsDemo)}=0";

                    dbConnection.Execute(query);
                }

                // Inserts the profile and, through its relationship attributes, its Products list,
                // linking them to the new profile id.
                dbConnection.InsertWithChildren(cp);

                // Needed for the assignible ghost carprofile to work
                dbConnection.Execute("DELETE FROM RegisteredProductV6 WHERE CarProfileId is NULL");
            });

            // Sent only after the transaction finished without throwing.
            _messenger.Send(new RegisteredCarProfilesChangeNotifyMessage());

            return true;
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            _logger?.LogError(ex, "Error executing AddCarProfileAsync");
        }

        return false;
    }

    public async Task<bool> UpdateCarProfileAsync(ICarProfile carProfile, CancellationToken cancellationToken = default)
    {
        try
        {
            await DbConnection.RunInTransactionAsync(dbConnection =>
            {
                var cp = (CarProfileV6)carProfile;

                // Both Id and IsDemo must match, so an update cannot move a profile between the
                // real and demo sets. When nothing matches, the callback returns early, yet the
                // method still sends the message and returns true.
                var found = dbConnection.Table<CarProfileV6>().Any(x => x.Id == cp.Id && x.IsDemo == cp.IsDemo);
                if (found == false)
                {
                    // nothing found to update
                    return;
                }

                if (carProfile.IsDefault && carProfile.IsDemo == false)
                {
                    // Set all other to false
                    string query = $"update {nameof(CarProfileV6)} set {nameof(ICarProfile.IsDefault)}=0 where {nameof(ICarProfile.IsDemo)}=0";
                    dbConnection.Execute(query);
                }

                // Replaces the row with the same primary key and writes its children along with
                // it.
                dbConnection.InsertOrReplaceWithChildren(cp);

                // Needed for the assignible ghost carprofile to work
                dbConnection.Execute("DELETE FROM RegisteredProductV6 WHERE CarProfileId is NULL");
            });

            _messenger.Send(new RegisteredCarProfilesChangeNotifyMessage());

            return true;
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            _logger?.LogError(ex, "Error executing UpdateCarProfileAsync");
        }

        return false;
    }

    public async Task<bool> DeleteCarProfileByIdAsync(int carProfileId, CancellationToken cancellationToken = default)
    {
        _logger?.LogInformation("Entering DeleteCarProfileByIdAsync");

        int removedCarProfiles = 0;

        try
        {
            await DbConnection.RunInTransactionAsync(dbConnection =>
            {
                // Checked before deleting, because afterwards the row is gone and whether it was
                // the real default can no longer be read.
                var isDeletedProfileDefaultOne = dbConnection.Table<CarProfileV6>().Any(x => x.Id == carProfileId && x.IsDefault && x.IsDemo == false);

                _logger?.LogInformation($"isDeletedProfileDefaultOne = {isDeletedProfileDefaultOne}");

                // Products go first, then the profile, inside the same transaction.
                dbConnection.Table<RegisteredProductV6>().Where(x => x.CarProfileId == carProfileId).Delete();
                // The row count is captured in the closure and read after the transaction to
                // decide the message and the return value.
                removedCarProfiles = dbConnection.Table<CarProfileV6>().Where(x => x.Id == carProfileId).Delete();

                _logger?.LogInformation($"removedCarProfiles = {removedCarProfiles}");

                // Handling setting the first car profile to be the default one, when prev default is deleted.
                if (isDeletedProfileDefaultOne)
                {
                    _logger?.LogInformation("updating default CP");

                    // Promotes the real profile with the lowest rowid. If no real profile remains,
                    // the subquery yields NULL and no row is updated, leaving no default.
                    string query = "update CarProfileV6 set IsDefault = '1' where id = (select Id from CarProfileV6 where isDemo = '0' order by rowId asc limit 1)";

                    _logger?.LogInformation("updating default CP as " + query);

                    dbConnection.Execute(query);
                }
            });

            if (removedCarProfiles > 0)
            {
                // Only message subscribers about removed items
                _messenger.Send(new RegisteredCarProfilesChangeNotifyMessage());
            }
        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            _logger?.LogError(ex, "Error executing DeleteCarProfileByIdAsync");

            // Returns false on failure without sending a message.
            return false;
        }

        // An id that matched no profile returns false even though no error occurred.
        return removedCarProfiles > 0;
    }

    public async Task SetActiveCarProfileAsync(int? carProfileId, CancellationToken cancellationToken = default)
    {
        // A null id is a no-op, so the current default stays in place.
        if(carProfileId == null)
        {
            return;
        }

        // There is no try/catch here, so database errors reach the caller. No change message is
        // sent either.
        await DbConnection.RunInTransactionAsync(tran =>
        {
            // Reset all
            string sqlReset = $@"update {nameof(CarProfileV6)} set {nameof(ICarProfile.IsDefault)}=0 where {nameof(ICarProfile.IsDemo)}={(this.IsDemoMode ? "1" : "0")}";

            // Update selected
            string sqlUpdateSelect = $"update {nameof(CarProfileV6)} set {nameof(ICarProfile.IsDefault)}=1 where {nameof(ICarProfile.IsDemo)}={(this.IsDemoMode ? "1" : "0")} and {nameof(ICarProfile.Id)}={carProfileId}";

            // Reset and set run in one transaction. If carProfileId belongs to the other mode or
            // does not exist, the reset still clears every default of the current mode and nothing
            // is set. Example: in real mode with id 7 being a demo profile, all real profiles end
            // with IsDefault 0.
            tran.Execute(sqlReset);

            tran.Execute(sqlUpdateSelect);
        });
    }

    public async Task<ICarProfile?> GetActiveCarProfileAsync(bool loadProducts = true, CancellationToken cancellationToken = default)
    {
        try
        {
            // If several profiles of the current mode are marked default, the first one returned
            // wins.
            var carProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.IsDefault == true && x.IsDemo == this.IsDemoMode);

            if (carProfile is { Id: not null })
            {
                // Id is nullable; only a saved profile with an id is reloaded by key to fill its
                // products, which costs a second query.
                return loadProducts ? await DbConnection.GetWithChildrenAsync<CarProfileV6>(carProfile.Id, cancellationToken: cancellationToken) : carProfile;
            }

            return null;

        }
        catch (Exception ex)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

            _logger?.LogError(ex, "Error executing GetActiveCarProfileAsync");
        }

        return null;
    }

    public async Task<ICarProfile?> GetDemoActiveCarProfileAsync(bool loadProducts = true, CancellationToken cancellationToken = default)
    {
        // Always reads the demo set regardless of IsDemoMode. Unlike GetActiveCarProfileAsync, it
        // has no try/catch, so errors propagate.
        var carProfile = await DbConnection.Table<CarProfileV6>().FirstOrDefaultAsync(x => x.IsDefault == true && x.IsDemo == true);
        
        if (carProfile is { Id: not null })
        {
            return loadProducts ? await DbConnection.GetWithChildrenAsync<CarProfileV6>(carProfile.Id, cancellationToken: cancellationToken) : carProfile;
        }

        return null;
    }

    // whenever changing model
    // Add upgrade
    private async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        // Upgrades run first because an upgrade step empties both current tables whenever a legacy
        // table is found. Seeding after it means the demo rows it wipes are added back.
        await this.ExecuteUpgrades();

        await this.InsertDemoData();
    }

    protected virtual async Task InsertDemoData()
    {
        // Each demo profile is seeded only when its own marker is missing: this one is found by
        // IsDemo with a null Tag, the second by the rx-demo Tag, so either can be restored
        // independently.
        if (await DbConnection.Table<CarProfileV6>().Where(i => i.IsDemo && i.Tag == null).CountAsync() == 0)
        {
            // Add car profile demo data                        
            var carProfile = new CarProfileV6
            {
                ProfileName = "GLE Coupe (C292)",
                IsDefault = true,
                Description = "",                
                IsDemo = true                
            };

            // The two products of this demo profile share a serial number and differ in
            // DeviceType.
            var registeredProductTuning = new RegisteredProductV6()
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
            
            var registeredProductLite = new RegisteredProductV6()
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

            // Assigned as children so AddCarProfileAsync inserts them in the same transaction,
            // linked to the new profile.
            carProfile.Products = new List<RegisteredProductV6>
            {
                registeredProductTuning,
                registeredProductLite
            };

            // Because IsDemo is true, AddCarProfileAsync leaves real profiles' default flags
            // alone, so this demo default coexists with a real default. Its bool result is not
            // checked; if the insert fails, the count check stays at zero and the next InitAsync
            // tries again.
            await this.AddCarProfileAsync(carProfile);
        }

        // This profile is not default, so the first demo profile stays the active one in demo
        // mode.
        if (await DbConnection.Table<CarProfileV6>().Where(i => i.IsDemo && i.Tag == "rx-demo").CountAsync() == 0)
        {
            // Add car profile demo data                                    
            var carProfile = new CarProfileV6
            {
                ProfileName = "Tesla Model 3 Performance",
                IsDefault = false,
                Description = "",
                Tag = "rx-demo",
                IsDemo = true
            };
            
            // Its mapping values come from TuningConstants rather than the literal 1, 2 and 3 of
            // the other demo products.
            var registeredProductRx = new RegisteredProductV6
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
                EcoMapping = TuningConstants.RxEcoMode,
                SportMapping = TuningConstants.RxSportMode,
                RaceMapping = TuningConstants.RxRaceMode,
                CalibrationExecuted = false,
                SmartFeatureEnabled = false,
                MacAddress = "",
                HasController = false,
                MotorIdTorlaNor = "",
                GpGroupId = "",
                SoftwareFileName = "",
                ChipId = 0
            };

            carProfile.Products = new List<RegisteredProductV6>
            {
                registeredProductRx
            };

            await this.AddCarProfileAsync(carProfile);
        }
    }

    /// <summary>
    /// Does nothing unless initialTableName exists in sqlite_master; otherwise everything runs in
    /// one transaction, so a failed copy leaves the legacy table in place.
    /// </summary>
    private async Task DatabaseUpgradeStepAsync(string initialTableName, string initialSqlSelectStatement, CancellationToken cancellationToken = default)
    {
        //First step in any upgrade: Should copy data from "initialTableName" into "currentTableName"            
        await DbConnection.RunInTransactionAsync(tran =>
        {
            //Check if there is anything to upgrade                
            if (tran.ExecuteScalar<int>($"SELECT count(*) FROM sqlite_master WHERE type='table' AND name='{initialTableName}'") > 0)
            {
                //First empty current tables
                tran.Execute($"delete from {nameof(RegisteredProductV6)} ");
                // Emptying the current tables means the legacy data replaces anything there,
                // including seeded demo rows.
                tran.Execute($"delete from {nameof(CarProfileV6)} ");

                //defines current structure
                var currentSqlTableColumnSelectStatement = $"({nameof(RegisteredProductV6.CarProfileId)}, {nameof(RegisteredProductV6.DeviceType)}, {nameof(RegisteredProductV6.DiscoveryName)}, {nameof(RegisteredProductV6.SerialNumber)}, {nameof(RegisteredProductV6.BluetoothAddress)}, {nameof(RegisteredProductV6.CarId)}, {nameof(RegisteredProductV6.Manufacturer)}, {nameof(RegisteredProductV6.Model)}, {nameof(RegisteredProductV6.Engine)}, {nameof(RegisteredProductV6.EngineDisplacement)}, {nameof(RegisteredProductV6.MaxPower)}, {nameof(RegisteredProductV6.MaxTorque)}, {nameof(RegisteredProductV6.Cabel)}, {nameof(RegisteredProductV6.KwTuning)}, {nameof(RegisteredProductV6.TorqueTuning)}, {nameof(RegisteredProductV6.PsSerie)}, {nameof(RegisteredProductV6.PsTuning)}, {nameof(RegisteredProductV6.DistributorInfoData)}, {nameof(RegisteredProductV6.IsGtin)}, {nameof(RegisteredProductV6.IsObd)}, {nameof(RegisteredProductV6.EcoMapping)}, {nameof(RegisteredProductV6.SportMapping)}, {nameof(RegisteredProductV6.RaceMapping)}, {nameof(RegisteredProductV6.CalibrationExecuted)}, {nameof(RegisteredProductV6.MacAddress)}, {nameof(RegisteredProductV6.HasController)}, {nameof(RegisteredProductV6.Gtin)}, {nameof(RegisteredProductV6.MotorIdTorlaNor)}, {nameof(RegisteredProductV6.GpGroupId)}, {nameof(RegisteredProductV6.SmartFeatureEnabled)}, {nameof(RegisteredProductV6.SoftwareFileName)}, {nameof(RegisteredProductV6.ChipId)}) ";

                // First treat V5 database structure
                if (initialTableName == "RegisteredProductV5")
                {
                    // The V5 layout already has profiles: select * copies real profiles column by
                    // column, so CarProfileV5 must list the same columns in the same order as
                    // CarProfileV6.
                    tran.Execute($"insert into CarProfileV6 select * from CarProfileV5 Where IsDemo='0'");

                    // The select passed in must return the same number of columns, in the same
                    // order, as the column list. For V5 it keeps each product's original
                    // CarProfileId.
                    var copyFromCurrentV5CarFTableToInitialTable = $"insert into {nameof(RegisteredProductV6)} {currentSqlTableColumnSelectStatement} {initialSqlSelectStatement}";

                    tran.Execute(copyFromCurrentV5CarFTableToInitialTable);

                    // Delete initial and Car Profile tables
                    tran.Execute($"drop table {initialTableName}");
                    // Both legacy tables are dropped so this step finds nothing to do on later
                    // runs.
                    tran.Execute($"drop table CarProfileV5");
                }
                else
                {
                    //Move old structure into new one
                    string modelName = null;

                    try
                    {
                        // Older layouts may lack the IsGtin column, in which case this query
                        // throws and the retry drops that filter. If that fails too, modelName
                        // stays null and the translated fallback is used.
                        modelName = tran.ExecuteScalar<string>($"Select Model from {initialTableName} where DeviceType='tuning' and {nameof(RegisteredProductV6.IsGtin)}='0' and IsDemo='0'");
                    }
                    catch
                    {
                        try
                        {
                            modelName = tran.ExecuteScalar<string>($"Select Model from {initialTableName} where DeviceType='tuning' and IsDemo='0'");
                        }
                        catch { }
                    }
                    if (string.IsNullOrEmpty(modelName))
                    {
                        // Also covers a legacy table with no real tuning product, where the scalar
                        // comes back null.
                        modelName = Common.Maui.Localization.TranslateManager.TranslateKey("YourCar");
                    }

                    // Pre-V5 layouts have no profiles, so one real default profile is created to
                    // own all copied products.
                    var carProfile = new CarProfileV6
                    {
                        ProfileName = modelName,
                        IsDefault = true,
                        Description = string.Empty,                        
                        IsDemo = false
                    };

                    // Insert fills in the generated Id on the object, which the next line reads.
                    tran.Insert(carProfile);
                    int? profileId = carProfile.Id;

                    // string.Format replaces the {0} placeholder with the new id. Example: with
                    // profileId 5, the select starts "select 5, DeviceType, ..." and every copied
                    // product belongs to profile 5.
                    tran.Execute($"insert into {nameof(RegisteredProductV6)} {currentSqlTableColumnSelectStatement} {string.Format(initialSqlSelectStatement, profileId)}");

                    tran.Execute($"drop table {initialTableName}");
                }
            }
        });
    }

    /// <summary>
    /// Execute db upgrades, depending on current version.
    /// </summary>
    private async Task ExecuteUpgrades(CancellationToken cancellationToken = default)
    {
        // In these interpolated strings, {{0}} becomes a literal {0} for the later string.Format,
        // while {1}, {3} and {6} are interpolated integers. The eco, sport and race mappings
        // therefore arrive as fixed 1, 3 and 6, and the columns added later get defaults such as
        // '' , false and -1 for ChipId.
        await this.DatabaseUpgradeStepAsync("RegisteredProduct", $"select {{0}}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), '', 0, 0, {1}, {3}, {6}, false, '', false, '', '', '', false, '', -1 from RegisteredProduct where IsDemo='0'");

        // The steps run from oldest to newest layout. Each acts only if its table exists and first
        // empties the current tables, so if several legacy tables coexist, the last one present
        // determines the result.
        await this.DatabaseUpgradeStepAsync("RegisteredProductV1", $"select {{0}}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), '', 0, 0, {1}, {3}, {6}, false, '', false, '', '', '', false, '', -1 from RegisteredProductV1 where IsDemo='0'");

        await this.DatabaseUpgradeStepAsync("RegisteredProductV2", $"select {{0}}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), '', 0, 0, {1}, {3}, {6}, false, '', false, '', '', '', false, '', -1 from RegisteredProductV2 where IsDemo='0'");

        // From V3 on, DistributorInfoData and IsGtin are copied from the source instead of
        // defaulted.
        await this.DatabaseUpgradeStepAsync("RegisteredProductV3", $"select {{0}}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), DistributorInfoData, IsGtin, 0, {1}, {3}, {6}, false, '', false, '', '', '', false, '', -1 from RegisteredProductV3 where IsDemo='0'");

        await this.DatabaseUpgradeStepAsync("RegisteredProductV4", $"select {{0}}, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), DistributorInfoData, IsGtin, IsObd, {1}, {3}, {6}, false, '', false, '', '', '', false, '', -1 from RegisteredProductV4 where IsDemo='0'");

        // Not interpolated and without a {0} placeholder: the V5 branch does no formatting and
        // keeps the source mappings and CarProfileId, joining to CarProfileV5 so products of demo
        // profiles are left out.
        await this.DatabaseUpgradeStepAsync("RegisteredProductV5", "select CarProfileId, DeviceType, DiscoveryName, SerialNumber, BluetoothAddress, cast(CarId as varchar), Manufacturer, Model, Engine, cast(EngineDisplacement as varchar), cast(MaxPower as varchar), cast(MaxTorque as varchar), Cabel, cast(KwTuning as varchar), cast(TorqueTuning as varchar), cast(PsSerie as varchar), cast(PsTuning as varchar), DistributorInfoData, IsGtin, IsObd, EcoMapping, SportMapping, RaceMapping, false, '', false, '', '', '', false, '', -1 from RegisteredProductV5 rp5 INNER JOIN CarProfileV5 cp5 ON rp5.CarProfileId = cp5.Id Where cp5.IsDemo = '0'");
    }
}
