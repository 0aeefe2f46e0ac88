/*
 * Turns two sheet texts, a bundle setting sheet and a tier bundle version sheet, into lookup
 * trees, then answers which bundles, version codes and full download URLs apply to a given
 * version, tier and the running platform. The constructor parses settings first and versions
 * second, and stops at the first sheet whose text or header row cannot be parsed. Rows that fail
 * on their own are logged and dropped without failing the sheet. Version rows fill the version,
 * tier, platform and bundle name chain in BundleVersionData, setting rows fill per-platform URL
 * prefixes in BundleSettingData, and TryGetBundleCompleteInfo joins the two by bundle name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BundleReceivedData {
    /// <summary>
    /// Set only when both sheets parse through their header rows; row-level failures do not clear
    /// it, so true can still mean some rows were dropped.
    /// </summary>
    private bool isDataValid;

    private Args<int, int> argsIntIntForAOT;

    private Args<string, string> argsStringStringForAOT;

    /// <summary>
    /// Filled by TryParseBundleVersion; stays empty when the setting sheet fails, because the
    /// constructor returns before parsing versions.
    /// </summary>
    public BundleVersionData bundleVersionData;

    /// <summary>
    /// Per-platform URL prefixes keyed by bundle name, filled by TryParseBundleSetting.
    /// </summary>
    public BundleSettingData bundleSettingData;

    /// <summary>
    /// Both containers are created before any parsing, so the public fields are not null even when
    /// IsDataValid is false.
    /// </summary>
    public BundleReceivedData(string tierBundleCsvText, string settingCsvText) {
        bundleVersionData = new BundleVersionData();
        bundleSettingData = new BundleSettingData();

        bool success = TryParseBundleSetting(settingCsvText);
        if (!success) return;

        success = TryParseBundleVersion(tierBundleCsvText);
        if (!success) return;

        isDataValid = true;
    }

    public bool IsDataValid {
        get { return isDataValid; }
    }

    /// <summary>
    /// Returns false only when the text cannot be split into lines or the header row does not
    /// satisfy the setting header definitions. Every later row is tried on its own, and a rejected
    /// row is logged and skipped, so the result is still true.
    /// </summary>
    private bool TryParseBundleSetting(string settingCsvText) {
        // Header Line | Cell Data Lines
        // Parsing header line
        List<string[]> textLines;
        bool success = GoogleSheetHelper.TryParseGoogleSheet(settingCsvText, out textLines);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: fail to TryParseGoogleSheet(settingCsvText).");
            return false;
        }

        Dictionary<string, GoogleSheetHelper.HeaderDefinition> bundleSettingHeaderDef = GoogleSheetHelper.GetBundleSettingsHeaderDefinitions();
        Dictionary<string, Args<int, int>> settingIndexLookup;
        // The lookup maps each header key to a column range, with t1 the first column and t2 the
        // last; single-value columns are read from t1 only.
        success = GoogleSheetHelper.TryCreateHeaderIndexLookup(textLines[0], bundleSettingHeaderDef, out settingIndexLookup);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: fail to TryCreateHeaderIndexLookup() for BundleSetting.");
            return false;
        }

        // Parsing Cell Data Lines
        for (int i = 1; i < textLines.Count; i++) {
            // Rows whose cells are all null or empty are skipped without a warning.
            string[] cellDataLine = textLines[i];
            bool isCellDataEmpty = IsCellDataLineEmpty(cellDataLine);
            if (isCellDataEmpty) {
                // Skip Empty
                continue;
            }

            success = TryParseCellDataBundleSetting(cellDataLine, settingIndexLookup);
            if (!success) {
                Debug.LogWarning("BundleReceivedData: fail to TryParseCellDataLine(). The failed cell line will be not be added to bundleSetting.");
                continue;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when every cell is null or empty, and also for a zero-length row, since the
    /// loop then never finds a filled cell.
    /// </summary>
    private bool IsCellDataLineEmpty(string[] cellDataLine) {
        for (int i = 0; i < cellDataLine.Length; i++) {
            bool isCellDataNullOrEmptyString = string.IsNullOrEmpty(cellDataLine[i]);
            if (!isCellDataNullOrEmptyString) {
                // for loop has one item that is not empty.
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same shape as TryParseBundleSetting: false only for an unreadable text or header row, and
    /// true otherwise, even when some rows are rejected.
    /// </summary>
    private bool TryParseBundleVersion(string versionCsvText) {
        List<string[]> textLines;
        bool success = GoogleSheetHelper.TryParseGoogleSheet(versionCsvText, out textLines);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: fail to TryParseGoogleSheet(versionCsvText).");
            return false;
        }

        Dictionary<string, GoogleSheetHelper.HeaderDefinition> bundleVersionHeaderDef = GoogleSheetHelper.GetBundleVersionHeaderDefinitions();
        Dictionary<string, Args<int, int>> versionIndexLookup;
        success = GoogleSheetHelper.TryCreateHeaderIndexLookup(textLines[0], bundleVersionHeaderDef, out versionIndexLookup);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: fail to TryCreateHeaderIndexLookup() for BundleVersionData.");
            return false;
        }

        for (int i = 1; i < textLines.Count; i++) {
            string[] cellDataLine = textLines[i];
            bool isCellDataEmpty = IsCellDataLineEmpty(cellDataLine);
            if (isCellDataEmpty) {
                // Skip Empty
                continue;
            }

            success = TryParseCellDataBundleVersion(cellDataLine, versionIndexLookup);
            if (!success) {
                Debug.LogWarning("BundleReceivedData: fail to TryParseCellDataBundleVersion(). The failed cell line will be not be added to bundleSetting.");
                continue;
            }
        }

        return true;
    }

    /// <summary>
    /// Reads one version row in a fixed order: version, supported tiers, platform, then bundle
    /// codes. It returns false at the first missing header or empty required cell. Tiers and
    /// platform are read before any code is stored, so a rejected row adds no codes.
    /// </summary>
    private bool TryParseCellDataBundleVersion(string[] cellDataLine, Dictionary<string, Args<int, int>> indexLookup) {
        Args<int, int> versionIndexRange;
        bool success = indexLookup.TryGetValue(GoogleSheetHelper.BundleVersionHeader.version, out versionIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for getting version data. Fail to TryParseCellDataBundleVersion().");
            return false;
        }

        string versionText = cellDataLine[versionIndexRange.t1];
        bool isVersionValid = !string.IsNullOrEmpty(versionText);
        if (!isVersionValid) {
            Debug.LogWarning("BundleReceivedData: empty or invalid version number. Fail to TryParseCellDataBundleVersion()");
            return false;
        }

        // The version container is created before the tier and platform checks, so a row rejected
        // later still leaves an empty entry for its version; lookups on that version then fail at
        // the tier step.
        BundleVersionToTiersContainer bundleVersionTiers = bundleVersionData.GetOrCreateBundleVersionForTiers(versionText);

        success = indexLookup.TryGetValue(GoogleSheetHelper.BundleVersionHeader.support, out versionIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for getting support tier data. Fail to TryParseCellDataBundleVersion().");
            return false;
        }

        // The support header spans a range of columns read inclusively: with t1 = 3 and t2 = 5,
        // cells 3, 4 and 5 are read, blank cells are skipped and a repeated tier such as Staging,
        // Staging is kept once.
        List<BundleTierType> supportedTierList = new List<BundleTierType>();
        // tier list must contain at least 1 item
        for (int i = versionIndexRange.t1; i <= versionIndexRange.t2; i++) {
            string cellTierText = cellDataLine[i];
            bool isCellTierEmpty = string.IsNullOrEmpty(cellTierText);
            if (isCellTierEmpty) {
                continue;
            }

            BundleTierType supportedTier = cellDataLine[i].ToEnum<BundleTierType>();
            bool hasTierData = supportedTierList.Contains(supportedTier);
            if (hasTierData) {
                Debug.LogWarning("BundleReceivedData: supportedTierList already has " + supportedTier + ". This redundant data will not be used.");
                continue;
            }

            supportedTierList.Add(supportedTier);
        }

        // A row naming no tier is rejected, because its codes would reach no tier container.
        if (supportedTierList.Count == 0) {
            Debug.LogWarning("BundleReceivedData: supportedTierList count is zero. Fail to TryParseCellDataBundleVersion().");
            return false;
        }

        success = indexLookup.TryGetValue(GoogleSheetHelper.BundleVersionHeader.platform, out versionIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for getting platform data. Fail to TryParseCellDataBundleVersion().");
            return false;
        }

        string platformText = cellDataLine[versionIndexRange.t1];
        if (string.IsNullOrEmpty(platformText)) {
            Debug.LogWarning("BundleReceivedData: empty platform data. Fail to TryParseCellDataBundleVersion()");
            return false;
        }

        // One platform per row, so the same version and tier on another platform needs its own
        // row.
        PlatformBundleType platformType = platformText.ToEnum<PlatformBundleType>();
        List<Args<string, string>> bundleNameAndVersionCode = new List<Args<string, string>>();
        // Loop through the indexLookup cache dictionary to find bundleName data line specified by bundleNameKeys
        foreach (string bundleNameKey in GoogleSheetHelper.BundleVersionHeader.bundleNameKeys) {
            // Each name in bundleNameKeys is looked up as a header of its own; a key with no
            // column is logged and left out, and the row still succeeds.
            success = indexLookup.TryGetValue(bundleNameKey, out versionIndexRange);
            if (!success) {
                Debug.LogWarning("BundleReceivedData: a version for bundle name: " + bundleNameKey + " is missing.");
                continue;
            }

            // An empty code cell is kept here and filtered out later, when codes are written per
            // tier.
            string bundleVersion = cellDataLine[versionIndexRange.t1];
            bundleNameAndVersionCode.Add(new Args<string, string>(bundleNameKey, bundleVersion));
        }

        // Every supported tier receives the same bundle codes. A second row with the same version,
        // tier, platform and bundle name keeps the first code and skips the later one.
        foreach (BundleTierType type in supportedTierList) {
            BundleTierToPlatformsContainer bundleTierToPlatforms = bundleVersionTiers.GetOrCreateBundleTierToPlatforms(type);
            PlatformToBundleNamesContainer platformToBundleNames = bundleTierToPlatforms.GetOrCreatePlatformToBundleNames(platformType);
            // store versionCode to the cache data. The structure is bundleNameToVersion -> bundleName to versionCode
            foreach (Args<string, string> versionData in bundleNameAndVersionCode) {
                // there are scenario where some of cells do not have bundle version data
                if (string.IsNullOrEmpty(versionData.t2)) {
                    continue;
                }

                // Dictionary.Add in AddBundleNameWithBundleVersionCode throws on a repeated key,
                // so this check is what lets the first code win instead of aborting the parse.
                if (HasBundleName(platformToBundleNames, versionData.t1)) {
                    Debug.LogWarning("BundleReceivedData: bundleName: " + versionData.t1 + " already has a version code for version: " + versionText + " tier: " + type + " platform: " + platformType + ". This redundant data will not be used.");
                    continue;
                }

                platformToBundleNames.AddBundleNameWithBundleVersionCode(versionData.t1, versionData.t2);
            }
        }

        return true;
    }

    /// <summary>
    /// Linear scan over the container's enumerated pairs, since the container exposes no key
    /// lookup; the cost grows with the number of bundle names on that platform.
    /// </summary>
    private bool HasBundleName(PlatformToBundleNamesContainer platformToBundleNames, string bundleName) {
        foreach (KeyValuePair<string, string> pair in platformToBundleNames) {
            if (pair.Key == bundleName) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads one setting row: platform, bundle name, then the production, staging and development
    /// prefix columns. A platform that converts to None, or a bundle name already stored for that
    /// platform, rejects the row, so the first row for a platform and bundle name wins.
    /// </summary>
    private bool TryParseCellDataBundleSetting(string[] cellDataLine, Dictionary<string, Args<int, int>> indexLookup) {
        Args<int, int> settingIndexRange;
        bool success = indexLookup.TryGetValue(GoogleSheetHelper.BundleSettingsHeader.platform, out settingIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for retrieving platform data. Fail to TryParseCellDataLine().");
            return false;
        }

        string platfromText = cellDataLine[settingIndexRange.t1];
        PlatformBundleType platformBundleType = platfromText.ToEnum<PlatformBundleType>();
        if (platformBundleType == PlatformBundleType.None) {
            Debug.LogWarning("BundleReceivedData: platformBundleType cannot be None. The date is casted from platform string: " + platfromText);
            return false;
        }

        // The platform entry is created before the bundle name is checked, so a row rejected
        // afterwards can still leave an empty platform entry that TryGetPlatformSettingData then
        // finds.
        PlatformSettingData platformSettingData = bundleSettingData.GetOrCreatePlatformSettingData(platformBundleType);
        success = indexLookup.TryGetValue(GoogleSheetHelper.BundleSettingsHeader.bundleName, out settingIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for retrieving bundleName data. Fail to TryParseCellDataLine().");
            return false;
        }

        string bundleName = cellDataLine[settingIndexRange.t1];
        success = platformSettingData.TryGetBundlePriorityAndUrl(bundleName, out BundleUrls existBundleUrls);
        if (success) {
            Debug.LogWarning("BundleReceivedData: the bundleName: " + bundleName + " has already existed in platformSettingData. This cellLineData will be ignored.");
            return false;
        }

        success = indexLookup.TryGetValue(GoogleSheetHelper.BundleSettingsHeader.productionUrl, out settingIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for retrieving production url data. Fail to TryParseCellDataLine().");
            return false;
        }

        string productionPrefixUrl = cellDataLine[settingIndexRange.t1];

        success = indexLookup.TryGetValue(GoogleSheetHelper.BundleSettingsHeader.stagingUrl, out settingIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for retrieving staging url data. Fail to TryParseCellDataLine().");
            return false;
        }
        string stagingPrefixUrl = cellDataLine[settingIndexRange.t1];

        success = indexLookup.TryGetValue(GoogleSheetHelper.BundleSettingsHeader.developmentUrl, out settingIndexRange);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: cannot find index for retrieving development url data. Fail to TryParseCellDataLine().");
            return false;
        }
        string developmentUrl = cellDataLine[settingIndexRange.t1];

        // Each new BundleUrls starts empty and gets each tier at most once, so the Dictionary.Add
        // in AddPrefixUrl cannot meet a repeated tier here. A blank URL cell leaves that tier
        // without a prefix, and TryGetBundleCompleteInfo then skips this bundle for that tier.
        BundleUrls bundleUrls = new BundleUrls(bundleName);
        // order of AddPrefixUrl calls does not matter.
        if (!string.IsNullOrEmpty(productionPrefixUrl)) {
            bundleUrls.AddPrefixUrl(BundleTierType.Production, productionPrefixUrl);
        }
        if (!string.IsNullOrEmpty(stagingPrefixUrl)) {
            bundleUrls.AddPrefixUrl(BundleTierType.Staging, stagingPrefixUrl);
        }
        if (!string.IsNullOrEmpty(developmentUrl)) {
            bundleUrls.AddPrefixUrl(BundleTierType.Development, developmentUrl);
        }

        platformSettingData.AddBundlePriorityAndUrl(bundleName, bundleUrls);
        return true;
    }

    /// <summary>
    /// Joins the two trees: version, then tier, then the running platform in both the setting data
    /// and the version data. Any missing link returns false with completeInfo null. After that,
    /// each bundle name with a code on the platform is matched to its URL prefix for the tier, and
    /// names without one are skipped. Returns true once the chain is found, even with zero entries.
    /// </summary>
    public bool TryGetBundleCompleteInfo(string version, BundleTierType tierType, out BundleCompleteInfo completeInfo) {
        completeInfo = null;
        if (!isDataValid) {
            Debug.LogWarning("BundleReceivedData: version and setting data are not valid, GetAvailableBundleUrls() will not work.");
            return false;
        }

        bool success = bundleVersionData.TryGetBundleVersionTiers(version, out BundleVersionToTiersContainer versionTierContainer);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: unable to get bundleVersionTiers of a version: " + version);
            return false;
        }

        success = versionTierContainer.TryGetBundleNameToVersion(tierType, out BundleTierToPlatformsContainer tierToPlatformContainer);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: unable to get versionContainer of a version: " + version);
            return false;
        }

        // Unsupported platforms return false here without a warning of their own, because
        // GetCurrentPlatformType has already logged an error.
        PlatformBundleType platformType = GetCurrentPlatformType();
        bool isUnsupportedPlatform = (platformType == PlatformBundleType.None);
        if (isUnsupportedPlatform) {
            return false;
        }

        success = bundleSettingData.TryGetPlatformSettingData(platformType, out PlatformSettingData platformSettingData);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: unable to get platform setting. Fail to TryGetAvailableBundleUrls() on platform " + platformType);
            return false;
        }

        success = tierToPlatformContainer.TryGetPlatformToBundleNames(platformType, out PlatformToBundleNamesContainer platformToBundleNames);
        if (!success) {
            Debug.LogWarning("BundleReceivedData: unable to get a platform data that holds bundleNames. Fail to TryGetAvailableBundleUrls() on platform " + platformType);
            return false;
        }

        completeInfo = new BundleCompleteInfo(version, tierType, platformType);
        // here we need to find url from platformSetting so that later all settings can be edited at once.
        foreach (KeyValuePair<string, string> pair in platformToBundleNames) {
            var bundleName = pair.Key;
            var versionCode = pair.Value;
            var completeInfoWithUrl = new BundleCompleteInfo.BundleNameCompleteInfo {
                bundleName = bundleName,
                versionCode = versionCode,
            };
            success = platformSettingData.TryGetBundlePriorityAndUrl(bundleName, out BundleUrls bundleUrls);
            if (!success) {
                Debug.LogWarning("BundleReceivedData: unable to get priority and prefix url for bundleName: " + bundleName + " version: " + version + " tier: " + tierType + " platform: " + platformType);
                continue;
            }

            success = bundleUrls.TryGetPrefixUrl(tierType, out string prefixUrl);
            if (!success) {
                Debug.LogWarning("BundleReceivedData: unable to get prefix url for tier: " + tierType + " bundleName: " + bundleName);
                continue;
            }

            // The full URL is plain concatenation with no separator added: prefix "base/" and code
            // "v12" give "base/v12", so any slash must already be in the sheet's prefix.
            completeInfoWithUrl.fullUrl = prefixUrl + versionCode;
            completeInfo.AddInfo(completeInfoWithUrl);
        }

        // Zero entries only log a warning; the method still returns true with an empty
        // completeInfo.
        if (completeInfo.Count == 0) {
            Debug.LogWarning("BundleReceivedData: bundleCompleteInfo has zero url count. This means prefix url in bundleSetting google sheet is not defined. Version: " + version + " tierType: " + tierType + " platform: " + platformType);
        }

        return true;
    }

    /// <summary>
    /// Only Android, iPhone and Windows player builds are mapped, so editor and other platforms
    /// return None and log an error.
    /// </summary>
    public PlatformBundleType GetCurrentPlatformType() {
        switch (Application.platform) {
            case RuntimePlatform.Android:
                return PlatformBundleType.Android;
            case RuntimePlatform.IPhonePlayer:
                return PlatformBundleType.iOS;
            case RuntimePlatform.WindowsPlayer:
                return PlatformBundleType.Windows;
            default:
                Debug.LogError("BundleReceivedData: unsupported platform: " + Application.platform);
                return PlatformBundleType.None;
        }
    }
}
