/*
 * Exercises CarProfilesStorage in a temporary data folder built by StorageFolder: adding, listing
 * with products, switching the active profile, deleting, and the session's demo mode. Each test
 * opens its own folder, and disposing it restores the previous data folder setting.
 */
using TorlaNor.Data.Maui.LocalStorage.Models;

namespace TorlaNor.Tests.Storage;

/// <summary>
/// Runs in the LocalStorage collection, which disables parallelization, so tests using this storage
/// run one at a time.
/// </summary>
[Collection("LocalStorage")]
public class CarProfilesStorageTests
{
    /// <summary>
    /// Each profile carries one "tuning" product with the given serial, which
    /// RegisteredTuningProduct then returns.
    /// </summary>
    static CarProfileV6 Profile(string name, string serial, bool isDefault = false) => new()
    {
        ProfileName = name,
        IsDefault = isDefault,
        Products = new List<RegisteredProductV6> { new() { DeviceType = "tuning", SerialNumber = serial } }
    };

    [Fact]
    public async Task ProfilesAreSavedReadWithProductsMadeActiveAndDeleted()
    {
        using var folder = new StorageFolder();
        var storage = folder.CarProfiles();
        // InitAsync must run before any other storage call.
        await storage.InitAsync();
        var golf = Profile("Golf", "722222220001", isDefault: true);
        Assert.True(await storage.AddCarProfileAsync(golf));
        Assert.True(await storage.AddCarProfileAsync(Profile("Audi", "722222220002")));

        var all = await storage.GetAllProfilesAsync(loadProducts: true);
        // Audi comes first in the list although Golf was added first.
        Assert.Equal(new[] { "Audi", "Golf" }, all.Select(p => p.ProfileName));
        Assert.Equal("722222220002", all[0].RegisteredTuningProduct.SerialNumber);

        // Makes Audi active instead of the default Golf.
        await storage.SetActiveCarProfileAsync(all[0].Id);
        Assert.Equal("Audi", (await storage.GetActiveCarProfileAsync()).ProfileName);

        // Deleting the active profile takes its products along and makes the first profile left active.
        Assert.True(await storage.DeleteCarProfileByIdAsync(all[0].Id.Value));
        // The deleted profile's product is gone too.
        Assert.False(await storage.ProductWithSerialNumberExistAsync("722222220002"));
        Assert.Equal("Golf", (await storage.GetActiveCarProfileAsync()).ProfileName);
    }

    [Fact]
    public async Task DemoModeOfTheSessionSwitchesToTheSeededDemoProfiles()
    {
        using var folder = new StorageFolder();
        var storage = folder.CarProfiles();
        await storage.InitAsync();
        // A new database has no profiles.
        Assert.False(await storage.HasCarProfileAsync());

        // Demo mode is switched on the session alone, with no storage call.
        folder.UserSession.IsInDemoMode = true;

        // A demo profile comes back although none were added.
        var demo = await storage.GetActiveCarProfileAsync();
        Assert.Equal("GLE Coupe (C292)", demo.ProfileName);
        Assert.True(demo.HasTuning && demo.HasXlr);
    }
}
