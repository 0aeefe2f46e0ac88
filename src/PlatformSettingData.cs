/*
 * Holds one platform's BundleUrls keyed by bundle name. AddBundlePriorityAndUrl uses
 * Dictionary.Add and throws on a repeated name, so the setting parser checks
 * TryGetBundlePriorityAndUrl first; only URLs are stored.
 */
using System.Collections.Generic;

public class PlatformSettingData {
    private PlatformBundleType platformType;
    private Dictionary<string, BundleUrls> bundleNameLookup;

    public PlatformSettingData(PlatformBundleType platformType) {
        this.platformType = platformType;
        bundleNameLookup = new Dictionary<string, BundleUrls>();
    }

    public PlatformBundleType PlatformType {
        get { return platformType; }
    }

    public bool TryGetBundlePriorityAndUrl(string bundleName, out BundleUrls bundleUrls) {
        return bundleNameLookup.TryGetValue(bundleName, out bundleUrls);
    }

    public void AddBundlePriorityAndUrl(string bundleName, BundleUrls bundleUrls) {
        bundleNameLookup.Add(bundleName, bundleUrls);
    }
}
