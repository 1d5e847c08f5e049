using System;

namespace TorlaNor.Data.Abstractions.Configuration
{
    /// <summary>
    /// This interface describes all configurations the app is using.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// Per-platform secret keys are read from configuration and never hard-coded into this
        /// contract.
        /// </summary>
        string AppCenterAndroidSecretKey { get; }
        string AppCenterIosSecretKey { get; }

        [Obsolete("This property is obsolete. Use V2 backend structures.")]
        string TorlaNorBackendRootUrl { get; }

        [Obsolete("This property is obsolete. Use V2 backend structures.")]
        string TorlaNorBackendUserId { get; }

        [Obsolete("This property is obsolete. Use V2 backend structures.")]
        string TorlaNorBackendAppKey { get; }

        [Obsolete("This property is obsolete. Use V2 backend structures.")]
        string TorlaNorStlBackendRootUrl { get; }

        /// <summary>
        /// CanHaveXlr is the only settable entry, so its value may change while the app is running.
        /// </summary>
        bool CanHaveXlr { get; set; }
        string TorlaNorBackendRootV2Url { get; }

        /// <summary>
        /// Interval in milliseconds, for example 5000 means one status refresh every five seconds.
        /// </summary>
        int OdbStatusServiceRefreshInMilliSeconds { get; }
        
        /// <summary>
        /// Returns true, if the app is on default loaded with the full list of software versions. (Same usually for B2B customers)
        /// Otherwise its returning the old version (AppStore).
        /// </summary>
        bool DisplayFullVersion { get; }
    }
}
