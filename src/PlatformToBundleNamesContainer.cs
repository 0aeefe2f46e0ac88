/*
 * Leaf of the version tree: one platform's map from bundle name to version code under a given
 * version and tier, with Version and SupportedTier read through the parent rather than stored. It
 * enumerates key/value pairs straight from the dictionary, which is how the parser checks for
 * duplicates and how TryGetBundleCompleteInfo builds URLs.
 */
using System.Collections;
using System.Collections.Generic;

public class PlatformToBundleNamesContainer : IEnumerable<KeyValuePair<string, string>> {

    private BundleTierToPlatformsContainer parent;
    private PlatformBundleType platform;
    // Key: bundleName; -> Value: BundleVersionCode (value.version in the google sheet)
    private Dictionary<string, string> bundleNameToVersionCodeLookup;

    public PlatformToBundleNamesContainer(BundleTierToPlatformsContainer parent, PlatformBundleType platform) {
        this.parent = parent;
        this.platform = platform;
        bundleNameToVersionCodeLookup = new Dictionary<string, string>();
    }

    public BundleTierToPlatformsContainer Parent {
        get { return parent; }
    }

    public PlatformBundleType Platform {
        get { return platform; }
    }

    public string Version {
        get { return parent.Version; }
    }

    public BundleTierType SupportedTier {
        get { return parent.SupportedTier; }
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated bundle name, so callers check first.
    /// </summary>
    public void AddBundleNameWithBundleVersionCode(string bundleName, string bundleVersionCode) {
        bundleNameToVersionCodeLookup.Add(bundleName, bundleVersionCode);
    }

    public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
        return bundleNameToVersionCodeLookup.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return ((IEnumerable)bundleNameToVersionCodeLookup).GetEnumerator();
    }
}
