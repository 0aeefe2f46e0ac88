/*
 * Holds one version's tier containers. GetOrCreateBundleTierToPlatforms creates each one on first
 * request and passes its own version down, so each tier container knows both version and tier.
 * TryGetBundleNameToVersion only reads: it returns the tier's platform container, or false when
 * that tier was never created.
 */
using System.Collections.Generic;

public class BundleVersionToTiersContainer {
    private string version;
    private Dictionary<BundleTierType, BundleTierToPlatformsContainer> bundleTierToPlatformsLookup;

    public BundleVersionToTiersContainer(string version) {
        this.version = version;
        bundleTierToPlatformsLookup = new Dictionary<BundleTierType, BundleTierToPlatformsContainer>();
    }

    public string Version {
        get { return version; }
    }

    public BundleTierToPlatformsContainer GetOrCreateBundleTierToPlatforms(BundleTierType tierType) {
        var success = bundleTierToPlatformsLookup.TryGetValue(tierType, out BundleTierToPlatformsContainer tierToPlatforms);
        if (!success) {
            tierToPlatforms = new BundleTierToPlatformsContainer(version, tierType);
            bundleTierToPlatformsLookup.Add(tierType, tierToPlatforms);
        }

        return tierToPlatforms;
    }

    public bool TryGetBundleNameToVersion(BundleTierType tierType, out BundleTierToPlatformsContainer result) {
        return bundleTierToPlatformsLookup.TryGetValue(tierType, out result);
    }
}
