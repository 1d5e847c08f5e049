/*
 * Reads settings from the app config embedded in the test assembly handed to ConfigurationService,
 * and checks that URL, integer, boolean and string settings come back typed.
 */
using TorlaNor.Data.Configuration;

namespace TorlaNor.Tests.Data;

public class ConfigurationServiceTests
{
    [Fact]
    public void ReadsTheAppSettingsFromTheEmbeddedAppConfig()
    {
        var config = new ConfigurationService(typeof(ConfigurationServiceTests).Assembly);

        Assert.StartsWith("http://127.0.0.1:", config.TorlaNorBackendRootV2Url);
        Assert.Equal(15000, config.OdbStatusServiceRefreshInMilliSeconds);
        Assert.True(config.DisplayFullVersion);
        Assert.Equal("", config.AppCenterAndroidSecretKey);
    }
}
