/*
 * Checks how a database with an older table layout is carried over at start. The first test writes
 * a RegisteredProductV4 table under .local/share in the temporary root and runs
 * DatabaseMigrationService's move. It then lets InitAsync turn the product row into a default
 * profile named after its model. The second writes a RegisteredProduct table without IsGtin
 * straight at the current path and expects the profile to take the default name.
 */
using Microsoft.Extensions.Logging.Abstractions;
using SQLite;
using TorlaNor.Data.Maui.LocalStorage;

namespace TorlaNor.Tests.Storage;

/// <summary>
/// Runs in the LocalStorage collection, which disables parallelization, so tests using this storage
/// run one at a time.
/// </summary>
[Collection("LocalStorage")]
public class DatabaseStartTests
{
    [Fact]
    public async Task OldDatabaseIsMovedAndItsProductsUpgradedIntoAProfile()
    {
        using var folder = new StorageFolder();
        // The old location: .local/share under the temporary root.
        var oldPath = Path.Combine(folder.Root, ".local/share", StorageFolder.DatabaseName);
        Directory.CreateDirectory(Path.GetDirectoryName(oldPath));
        using (var old = new SQLiteConnection(oldPath))
        {
            // Writes the old layout with raw SQL; the using block closes the connection before the
            // move.
            old.Execute("create table RegisteredProductV4 (DeviceType varchar, DiscoveryName varchar, SerialNumber varchar, BluetoothAddress varchar, CarId integer, Manufacturer varchar, Model varchar, Engine varchar, EngineDisplacement integer, MaxPower integer, MaxTorque integer, Cabel varchar, KwTuning integer, TorqueTuning integer, PsSerie integer, PsTuning integer, DistributorInfoData varchar, IsGtin integer, IsObd integer, IsDemo integer)");
            // The serial is passed as a parameter for the one placeholder.
            old.Execute("insert into RegisteredProductV4 values ('tuning', 'tuning pro', ?, 'AA:BB', 42, 'VW', 'Golf VII', '2.0 TDI', 1968, 110, 340, 'C1', 130, 400, 150, 177, '', 0, 0, 0)", "722222220001");
        }

        // App's start: the database moves from the old folder before anything opens it.
        Assert.True(new DatabaseMigrationService(StorageFolder.DatabaseName, folder.FileService, NullLogger.Instance).DatabaseLocationMigration());
        // The file now sits at the current path and no longer at the old one, so it was moved, not
        // copied.
        Assert.True(File.Exists(folder.DatabasePath));
        Assert.False(File.Exists(oldPath));

        var storage = folder.CarProfiles();
        // InitAsync turns the old product table into profiles.
        await storage.InitAsync();

        var profile = Assert.Single(await storage.GetAllProfilesAsync(loadProducts: true));
        // The profile is named after the Model column and becomes the default.
        Assert.Equal("Golf VII", profile.ProfileName);
        Assert.True(profile.IsDefault);
        Assert.Equal("722222220001", profile.RegisteredTuningProduct.SerialNumber);
        // The integer CarId 42 comes back as the string "42".
        Assert.Equal("42", profile.RegisteredTuningProduct.CarId);
    }

    [Fact]
    public async Task OldestProductTableWithoutModelGivesAProfileWithTheLocalizedDefaultName()
    {
        using var folder = new StorageFolder();
        // Written straight at the current path, so no move is needed.
        using (var old = new SQLiteConnection(folder.DatabasePath))
        {
            // No IsGtin column yet: the first model query fails and the second finds no model.
            old.Execute("create table RegisteredProduct (DeviceType varchar, DiscoveryName varchar, SerialNumber varchar, BluetoothAddress varchar, CarId integer, Manufacturer varchar, Model varchar, Engine varchar, EngineDisplacement integer, MaxPower integer, MaxTorque integer, Cabel varchar, KwTuning integer, TorqueTuning integer, PsSerie integer, PsTuning integer, IsDemo integer)");
            // An empty Model leaves no name to take.
            old.Execute("insert into RegisteredProduct values ('tuning', 'tuning pro', ?, 'AA:BB', 42, 'VW', '', '', 0, 0, 0, '', 0, 0, 0, 0, 0)", "722222220001");
        }

        var storage = folder.CarProfiles();
        await storage.InitAsync();

        var profile = Assert.Single(await storage.GetAllProfilesAsync(loadProducts: true));
        // With no model found, the profile gets the default name "Your car".
        Assert.Equal("Your car", profile.ProfileName);
        Assert.Equal("722222220001", Assert.Single(profile.RegisteredProducts).SerialNumber);
    }
}
