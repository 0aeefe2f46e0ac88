/*
 * Holds the bundle name codes of each platform for one version and tier.
 * GetOrCreatePlatformToBundleNames adds a platform container on first request and returns that
 * same container afterwards; TryGetPlatformToBundleNames only reads.
 */
using System.Collections.Generic;

public class BundleTierToPlatformsContainer {
    private string version;
    private BundleTierType supportedTier;
    private Dictionary<PlatformBundleType, PlatformToBundleNamesContainer> platformToBundleNamesLookup;

    public BundleTierToPlatformsContainer(string version, BundleTierType supportedTier) {
        this.version = version;
        this.supportedTier = supportedTier;
        platformToBundleNamesLookup = new Dictionary<PlatformBundleType, PlatformToBundleNamesContainer>();
    }

    public string Version {
        get { return version; }
    }

    public BundleTierType SupportedTier {
        get { return supportedTier; }
    }

    public PlatformToBundleNamesContainer GetOrCreatePlatformToBundleNames(PlatformBundleType platform) {
        bool success = platformToBundleNamesLookup.TryGetValue(platform, out PlatformToBundleNamesContainer platformToBundleNames);
        if (!success) {
            // The child keeps this container as its parent and reads Version and SupportedTier
            // through it instead of storing its own copies.
            platformToBundleNames = new PlatformToBundleNamesContainer(this, platform);
            platformToBundleNamesLookup.Add(platform, platformToBundleNames);
        }

        return platformToBundleNames;
    }

    public bool TryGetPlatformToBundleNames(PlatformBundleType platform, out PlatformToBundleNamesContainer result) {
        return platformToBundleNamesLookup.TryGetValue(platform, out result);
    }
}
