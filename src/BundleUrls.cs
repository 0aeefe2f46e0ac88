/*
 * Stores a bundle's URL prefix per tier. AddPrefixUrl uses Dictionary.Add, so adding a tier twice
 * throws, and the setting parser adds each tier once. TryGetPrefixUrl reports a missing tier as
 * false.
 */
using System.Collections.Generic;

public class BundleUrls {
    private string bundleName;
    // Url of Tier version's file server
    private Dictionary<BundleTierType, string> prefixUrlLookup;

    public BundleUrls(string bundleName) {
        this.bundleName = bundleName;
        prefixUrlLookup = new Dictionary<BundleTierType, string>();
    }

    public string BundleName {
        get { return bundleName; }
    }

    public bool TryGetPrefixUrl(BundleTierType tierType, out string result) {
        return prefixUrlLookup.TryGetValue(tierType, out result);
    }

    public void AddPrefixUrl(BundleTierType tierType, string prefixUrl) {
        prefixUrlLookup.Add(tierType, prefixUrl);
    }
}
