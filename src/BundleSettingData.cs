/*
 * Holds bundle URL settings per platform, one PlatformSettingData per PlatformBundleType, created
 * on first request by GetOrCreatePlatformSettingData. TryGetPlatformSettingData never creates
 * entries, so a platform is found only after GetOrCreatePlatformSettingData has been called for
 * it.
 */
using System.Collections.Generic;

public class BundleSettingData {
    private Dictionary<PlatformBundleType, PlatformSettingData> platformTypeLookup;

    public BundleSettingData() {
        platformTypeLookup = new Dictionary<PlatformBundleType, PlatformSettingData>();
    }

    public PlatformSettingData GetOrCreatePlatformSettingData(PlatformBundleType platformType) {
        bool success = platformTypeLookup.TryGetValue(platformType, out PlatformSettingData platformSettingData);
        if (!success) {
            platformSettingData = new PlatformSettingData(platformType);
            platformTypeLookup.Add(platformType, platformSettingData);
        }

        return platformSettingData;
    }

    public bool IsEmpty {
        get { return platformTypeLookup.Count == 0; }
    }

    public bool TryGetPlatformSettingData(PlatformBundleType platformType, out PlatformSettingData result) {
        return platformTypeLookup.TryGetValue(platformType, out result);
    }
}
