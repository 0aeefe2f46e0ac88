/*
 * Top of the version tree: maps a version string to its tier container, created on first request.
 * Keys match the version text exactly as read, with Dictionary's default string comparison, so
 * "1.0" and "1.0.0" are different keys.
 */
using System.Collections.Generic;

public class BundleVersionData {

    private Dictionary<string, BundleVersionToTiersContainer> bundleVersionToTiersLookup;

    public BundleVersionData() {
        bundleVersionToTiersLookup = new Dictionary<string, BundleVersionToTiersContainer>();
    }

    public BundleVersionToTiersContainer GetOrCreateBundleVersionForTiers(string version) {
        bool success = bundleVersionToTiersLookup.TryGetValue(version, out BundleVersionToTiersContainer bundleVersionTiers);
        if (!success) {
            bundleVersionTiers = new BundleVersionToTiersContainer(version);
            bundleVersionToTiersLookup.Add(version, bundleVersionTiers);
        }

        return bundleVersionTiers;
    }

    public bool TryGetBundleVersionTiers(string version, out BundleVersionToTiersContainer result) {
        return bundleVersionToTiersLookup.TryGetValue(version, out result);
    }
}
