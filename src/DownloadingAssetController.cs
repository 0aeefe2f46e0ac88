/*
 * Downloads startup data and asset bundles for the client, then opens the "Loading" scene.
 * StartLoadingAssetBundle begins a chain of coroutines. The chain fetches four published
 * spreadsheet CSVs in parallel, then checks a migrate-app notice, the online status and the
 * supported versions. It then resolves bundle URLs for this version and tier, reads the bundle
 * manifest, loads bundles already in Unity's cache, sizes and downloads the rest, and loads the
 * scene. Each stage starts the next, and a failing stage ends the chain with a popup. Update
 * counts down a timeout that stages arm around network waits, and public flags act as gates the
 * chain waits on.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Drives the startup chain as one coroutine per stage. Each stage starts the next one and the
/// waiting stage is kept in currentRequestCoroutine, so the timeout in Update can stop it. Any
/// failure ends the chain and shows the connection popup.
/// </summary>
public class DownloadingAssetController : MonoBehaviour
{
    /// <summary>
    /// Reported through onLoadingAssetPhaseChangedEvent with a float whose meaning depends on the
    /// phase. StartLoadingCachedBundles and StartLoadingUncachedBundles carry a bundle count.
    /// FinishLoadingEachCachedBundle and FinishLoadingEachUncachedBundle carry a 1-based running
    /// index. LoadingProgressAmountUncachedBundles carries a fraction of all bytes, LoadLevelAsny
    /// carries scene load progress, and the others carry 0. FinishLoadingEachUncachedBundle is
    /// raised while sizes are being checked, before any uncached download starts.
    /// </summary>
    public enum LoadingAssetPhase
    {
        None = 0,
        CheckSupportedVersions,
        CheckVersionAndSettingCsv,
        CheckBundleManifest,
        CheckCachedAndUncachedBundles,
        StartLoadingCachedBundles,
        FinishLoadingEachCachedBundle,
        StartLoadingUncachedBundles,
        LoadingProgressAmountUncachedBundles,
        FinishLoadingEachUncachedBundle,
        LoadLevelAsny,
        StartChangeScene,
    }

    /// <summary>
    /// One spreadsheet download. csvTextResult stays null until the request succeeds, and coroutine
    /// is cleared only on success.
    /// </summary>
    private class CsvTextContent
    {
        public string name;
        public string url;
        public Coroutine coroutine;
        /// <summary>
        /// Set from the response body on success; stays null while the request runs and after it
        /// fails.
        /// </summary>
        public string csvTextResult;

        public CsvTextContent(string name, string url)
        {
            this.name = name;
            this.url = url;
        }

        public bool IsReady
        {
            get
            {
                // Readiness means non-empty text. A request that failed keeps its coroutine
                // reference and stays not ready, so a stage waiting on it ends only through the
                // timeout in Update.
                bool isReady = !string.IsNullOrEmpty(csvTextResult);
                bool isValidCoroutine = coroutine != null;
                // A request that succeeded with empty text has cleared its coroutine, so it lands
                // here and logs on every poll of a waiting stage.
                if (!isValidCoroutine && !isReady)
                {
                    Debug.LogWarning($"CsvTextContent: there is no coroutine to get csvText. The result will always be not ready.");
                }

                return isReady;
            }
        }
    }

    /// <summary>
    /// Cache version passed with every bundle request and to Caching.IsVersionCached. Because it
    /// never changes, a cached bundle is reused for as long as its URL stays the same.
    /// </summary>
    const int downloadedBundleVersion = 1;
    /// <summary>
    /// Set by Awake and cleared by Dispose; Instance returns whatever this holds.
    /// </summary>
    private static DownloadingAssetController instance;

    /// <summary>
    /// Bundles loaded in this run, keyed by their manifest name. The cached and uncached stages
    /// fill it, TryGetAssetBundle reads it and Dispose unloads it.
    /// </summary>
    private Dictionary<string, AssetBundle> loadedAssetBundleLookup = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Remaining seconds before a timeout; null means no timeout is armed. StartTimeoutCounter and
    /// StopTimeoutCounter set it, and Update counts it down.
    /// </summary>
    private float? timeoutCounter = null;
    /// <summary>
    /// The coroutine Update stops when the timeout expires. Stages assign the next stage's
    /// coroutine here as they hand over.
    /// </summary>
    private Coroutine currentRequestCoroutine = null;

    [SerializeField] private BundleTierType bundleTierType = BundleTierType.Development;
    [SerializeField] private LoadingAssetBundleUI loadAssetBundleUI = null;
    [SerializeField] private NetworkErrorAssetBundlePopup networkErrorPopup = null;
    [SerializeField] private MigrateAppPopup migrateAppPopup = null;
    public LoadingAssetPopup loadingAssetPopup;

    private readonly string migrateAppCsvName = "MigrateApp";
    private readonly string supportedVersionCsvName = "SupportedVersion";
    private readonly string bundleVersionCsvName = "BundleVersion";
    private readonly string bundleSettingsCsvName = "BundleSetting";

    private string supportedVersionUrl = @"https://docs.google.com/spreadsheets/d/e/SUPPORTED_VERSION_SHEET_ID/pub?gid=0&single=true&output=csv";
    private string bundleSettingUrl = @"https://docs.google.com/spreadsheets/d/e/BUNDLE_SHEET_ID/pub?gid=1736299951&single=true&output=csv";
    private string bundleVersionUrl = @"https://docs.google.com/spreadsheets/d/e/BUNDLE_SHEET_ID/pub?gid=0&single=true&output=csv";
    private string migrateAppUrl = @"https://docs.google.com/spreadsheets/d/e/MIGRATE_APP_SHEET_ID/pub?output=csv";

    private float timeoutLimit = 20f; //in second

    /// <summary>
    /// Filled once per run by the supported-version stage, keyed by the four sheet names.
    /// </summary>
    private Dictionary<string, CsvTextContent> csvTextContentLookup = new Dictionary<string, CsvTextContent>();
    private bool isBusy = false;
    private UnityAction onFinishedCallback = null;
    /// <summary>
    /// Still usable after its bundle is unloaded, because Unload(false) leaves loaded assets alive.
    /// </summary>
    private AssetBundleManifest manifestBundle = null;
    /// <summary>
    /// The four gates below are set from outside the chain. Version-and-settings gates the second
    /// stage, display-request gates the download once sizes are known, show-error gates the failure
    /// popup, and change-scene gates scene activation.
    /// </summary>
    private bool isAllowedToChangeScene = false;
    private bool isAllowedToDisplayRequestForDownloadingPopup;
    private bool isAllowedToProcessVersionAndSettingsCsv;
    private bool isAllowedToShowErrorPopup;
    private readonly string onlineStatusText = "Online";
    private readonly string offlineStatusText = "Offline";
    private bool isUseAssetBundleWorkflow = false;

    /// <summary>
    /// Receives phase changes and their values. The listener list is set to null once the scene
    /// change starts, so subscribers must register again for a later run.
    /// </summary>
    public UnityAction<LoadingAssetPhase, float> onLoadingAssetPhaseChangedEvent;
    
    public static DownloadingAssetController Instance { get { return instance; } }

    public bool IsAllowedToChangeScene
    {
        get { return isAllowedToChangeScene; }
        set { isAllowedToChangeScene = value; }
    }

    public bool IsAllowedToDisplayRequestForDownloadingPopup
    {
        get { return isAllowedToDisplayRequestForDownloadingPopup; }
        set { isAllowedToDisplayRequestForDownloadingPopup = value; }
    }

    public bool IsAllowedToProcessVersionAndSettingsCsv
    {
        get { return isAllowedToProcessVersionAndSettingsCsv; }
        set { isAllowedToProcessVersionAndSettingsCsv = value; }
    }

    public bool IsAllowedToShowErrorPopup
    {
        get { return isAllowedToShowErrorPopup; }
        set { isAllowedToShowErrorPopup = value; }
    }

    /// <summary>
    /// Registers this component as the shared instance, overwriting any earlier one, and keeps its
    /// GameObject alive across scene loads.
    /// </summary>
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
        LoadingSceneController.DisplayVersionText (false);
		if (TimeCapturingHelper.isRecordLoadTimeSegment)
		{
			string titleMessage = "ENTER CAPTURE TITLE MESSAGE HERE.";
			TimeCapturingHelper.SetTitleMessage (titleMessage);
		}
    }

    void OnDestroy()
    {
		TimeCapturingHelper.Reset ();
    }

    /// <summary>
    /// Dictionary.Add in the next stage throws if the keys are already present. Each call therefore
    /// needs a Dispose before it, because Dispose clears csvTextContentLookup.
    /// </summary>
    public void StartLoadingAssetBundle(UnityAction callback)
    {
        isBusy = true;
        this.onFinishedCallback = callback;

        // the following check is not in the awake because the DownloadingAssetController is marked as DontDestroyOnLoad
        if (loadAssetBundleUI == null || networkErrorPopup == null)
        {
            Debug.LogError("DownloadingAssetController: loadAssetBundleUI and networkErrorPopup cannot be null.");

            return;
        }

        // Only the first stage is started here; every later stage is started by the stage before
        // it.
        currentRequestCoroutine = StartCoroutine(SupportedVersionRequestCoroutine());
        LogApplicationVersionDetail();
    }

    /// <summary>
    /// Releases this run's state so StartLoadingAssetBundle can run again. Bundles are unloaded
    /// with false, so assets already loaded from them stay in memory, and the scene-change gate is
    /// left open. Instance returns null afterwards until another Awake runs.
    /// </summary>
    public void Dispose()
    {
        manifestBundle = null;

        foreach (var kvp in loadedAssetBundleLookup)
        {
            AssetBundle bundle = kvp.Value;
            bundle.Unload(false);
        }
        loadedAssetBundleLookup.Clear();
        onFinishedCallback = null;
        isBusy = false;
        isAllowedToChangeScene = true;
        csvTextContentLookup.Clear();

        instance = null;
    }

    /// <summary>
    /// Returns false for any name not loaded in this run, including before the cached stage has run
    /// and after Dispose.
    /// </summary>
    public bool TryGetAssetBundle(string bundleName, out AssetBundle assetBundle)
    {
        return loadedAssetBundleLookup.TryGetValue(bundleName, out assetBundle);
    }

    private void LogApplicationVersionDetail()
    {
        Debug.Log("DownloadingAssetController: start processing asset bundle for version :" + Application.version
            + " tier: " + bundleTierType
            + " platform: " + Application.platform);
    }

    /// <summary>
    /// The delegate is null-checked because no listener may be registered.
    /// </summary>
    private void OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase phase, float additionalValue)
    {
        if (onLoadingAssetPhaseChangedEvent == null)
        {
            return;
        }
        onLoadingAssetPhaseChangedEvent(phase, additionalValue);
    }

    /// <summary>
    /// Fills one CsvTextContent. Several of these run side by side and each reports its own
    /// failure, so the failure popup starts here no matter which stage is waiting on this content.
    /// </summary>
    private IEnumerator RequestCsvTextCoroutine(CsvTextContent csvTextContent)
    {
        using (UnityWebRequest csvTextRequest = UnityWebRequest.Get(csvTextContent.url))
        {
            yield return csvTextRequest.Send();
            if (csvTextRequest.isError)
            {
                string errorMsg = "DownloadingAssetController: csvTextRequest " + csvTextContent.name + " error! Message: " + csvTextRequest.error;
                Debug.LogWarning(errorMsg);
                HandleAssetBundleIncomplete(errorMsg);
                yield break;
            }

            csvTextContent.csvTextResult = csvTextRequest.downloadHandler.text;
            csvTextContent.coroutine = null;
        }
    }

    private IEnumerator SupportedVersionRequestCoroutine()
    {
		// Timing segments are recorded only while TimeCapturingHelper.isRecordLoadTimeSegment is
		// set; each stage starts and stops its own keys.
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.downloadSupportedVersionCsvKey);
		}

		LoadingAssetBundlePopup popup = loadAssetBundleUI.LoadingAssetBundlePopup;
		string infoText = "CHECKING SUPPORTED VERSIONS...";
		popup.SetNoticeInfoText (infoText);
		popup.SetActiveNoticePageWifiImage (false);
		popup.SetActiveNoticePageButton (false);

        Debug.Log($"DownloadingAssetController: checking supported versions.");

        OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.CheckSupportedVersions, 0f);

        // All four sheets are requested in parallel here. Later stages read the bundle sheets from
        // csvTextContentLookup instead of requesting them again.
        CsvTextContent migrateAppCsvContent = new CsvTextContent(migrateAppCsvName, migrateAppUrl);
        migrateAppCsvContent.coroutine = StartCoroutine(RequestCsvTextCoroutine(migrateAppCsvContent));
        csvTextContentLookup.Add(migrateAppCsvName, migrateAppCsvContent);

        CsvTextContent supportedVersionCsvContent = new CsvTextContent(supportedVersionCsvName, supportedVersionUrl);
        supportedVersionCsvContent.coroutine = StartCoroutine(RequestCsvTextCoroutine(supportedVersionCsvContent));
        csvTextContentLookup.Add(supportedVersionCsvName, supportedVersionCsvContent);

        CsvTextContent bundleVersionCsvContent = new CsvTextContent(bundleVersionCsvName, bundleVersionUrl);
        bundleVersionCsvContent.coroutine = StartCoroutine(RequestCsvTextCoroutine(bundleVersionCsvContent));
        csvTextContentLookup.Add(bundleVersionCsvName, bundleVersionCsvContent);

        CsvTextContent bundleSettingCsvContent = new CsvTextContent(bundleSettingsCsvName, bundleSettingUrl);
        bundleSettingCsvContent.coroutine = StartCoroutine(RequestCsvTextCoroutine(bundleSettingCsvContent));
        csvTextContentLookup.Add(bundleSettingsCsvName, bundleSettingCsvContent);

        // Armed only around this wait. When it expires, only the waiting stage is stopped, not the
        // sheet requests.
        StartTimeoutCounter();
        if (migrateAppCsvContent.IsReady == false)
        {
            yield return new WaitWhile(() => migrateAppCsvContent.IsReady == false);
        }
        StopTimeoutCounter();

        List<string[]> migrateLineList;
        // Only the first row is used: date in column 0 and time of day in column 1. An active
        // notice also uses a description in column 2 and an icon id in column 3. An empty sheet or
        // one that fails to parse ends the chain.
        bool success = GoogleSheetHelper.TryParseGoogleSheet(migrateAppCsvContent.csvTextResult, out migrateLineList);
        if (success == false || migrateLineList.Count == 0)
        {
            string errorMsg = "DownloadingAssetController: fail to parse migrate app google sheet. All operation abort.";
            Debug.LogWarning(errorMsg);
            HandleAssetBundleIncomplete(errorMsg);
            yield break;
        }

        string[] aLine = migrateLineList[0];
        string migrateStartDateStr = aLine[0];
        DateTime migrateStartDate = DateTime.Parse(migrateStartDateStr);

        string timeOfTheDayStr = aLine[1];
        // A cell such as "14:30" splits into "14" and "30", giving hour 14 and minute 30. A part
        // that does not parse leaves its value at 0, so "9" alone gives 09:00.
        string[] timeOfTheDay = timeOfTheDayStr.Split(':'); 
        int hour = 0, min = 0;

        if (timeOfTheDay.Length >= 1)
        {
            success = Int32.TryParse(timeOfTheDay[0], out hour);
        }

        if (timeOfTheDay.Length >= 2)
        {
            success = Int32.TryParse(timeOfTheDay[1], out min);
        }

        // Seconds are always 0. The comparison with UtcNow uses ticks only, so the sheet's date
        // and time are read as UTC.
        DateTime actualStartDate = new DateTime(migrateStartDate.Year, migrateStartDate.Month, migrateStartDate.Day, hour, min, 0);
        DateTime currentUtcTime = DateTime.UtcNow;

        // Once the start time is reached, the notice replaces the rest of startup: the popup is
        // shown and no later stage starts.
        if (currentUtcTime >= actualStartDate)
        {
            string migrateDescription = aLine[2];
            string migrateIconId = aLine[3];

            migrateAppPopup.SetGotoStoreUrl(migrateDescription, migrateIconId);
            migrateAppPopup.SpawnPopup();
            yield break;
        }

        StartTimeoutCounter();
        // If this sheet arrived while the migrate sheet was being awaited, no frame is spent
        // waiting here.
        if (supportedVersionCsvContent.IsReady == false)
        {
            yield return new WaitWhile(() => supportedVersionCsvContent.IsReady == false);
        }
        StopTimeoutCounter();

        string csvText = supportedVersionCsvContent.csvTextResult;

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.downloadSupportedVersionCsvKey);
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.checkSupportedVersionKey);
		}

		List<string[]> lineList;
        // Row 0 holds the accepted versions in column 0 and the online status in column 1.
        success = GoogleSheetHelper.TryParseGoogleSheet(csvText, out lineList);
        if (success == false || lineList.Count == 0)
        {
            string errorMsg = "DownloadingAssetController: fail to parse application version google sheet. All operation abort.";
            Debug.LogWarning(errorMsg);
            HandleAssetBundleIncomplete(errorMsg);
            yield break;
        }

        string[] firstLine = lineList[0];
        string versionCellData = firstLine[0];
        string onlineStatusCellData = firstLine[1];

        // Both values are computed, but the online status is checked first. A maintenance state
        // therefore shows the maintenance popup even to a version that is no longer supported.
        bool isGameOnline = CheckIsGameOnline(onlineStatusCellData);
        bool isVersionSupported = CheckIsVersionSupported(versionCellData);

        // game is offline / under maintenance
        if (isGameOnline == false)
        {
            Debug.LogWarning($"DownloadingAssetController: the server is currently offline. See MaintenanceConfig spreadsheet for more details, version is {Application.version}");
            HandleGameOffline();
            yield break;
        }

        if (isVersionSupported == false)
        {
            Debug.LogWarning($"DownloadingAssetController: the version of this client to not supported anymore need to download new client. version is {Application.version}");
            HandleVersionNotSupported();
            yield break;
        }

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.checkSupportedVersionKey);
		}

		currentRequestCoroutine = StartCoroutine(BundleVersionAndSettingRequestCoroutine());
    }

    /// <summary>
    /// Exact, case-sensitive match against Application.version within a pipe-separated list. For
    /// "1.2.0|1.3.0", version "1.3.0" is supported, while "1.3" or " 1.3.0" with a leading space is
    /// not.
    /// </summary>
    private bool CheckIsVersionSupported(string versionCellData)
    {
        string[] versions = versionCellData.Split('|');
        foreach (string aVersion in versions)
        {
            if (aVersion != Application.version)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the exact texts "Online" and "Offline" are recognised. Anything else, including
    /// "online" or an empty cell, is logged and treated as offline.
    /// </summary>
    private bool CheckIsGameOnline(string onlineStatusCellData)
    {
        if (onlineStatusCellData == onlineStatusText)
        {
            return true;
        }
        else if (onlineStatusCellData == offlineStatusText)
        {
            return false;
        }

        Debug.LogWarning($"DownloadingAssetController: unsupported online status text: {onlineStatusCellData}. It will be count as Offline.");
        return false;
    }

    /// <summary>
    /// Second stage: waits for the external gate, then for the two bundle sheets requested in the
    /// first stage, and turns them into the URL table for this version and tier.
    /// </summary>
    private IEnumerator BundleVersionAndSettingRequestCoroutine()
    {
        // This is an external gate, set through the IsAllowedToProcessVersionAndSettingsCsv
        // property. No timeout runs during this wait.
        yield return new WaitUntil(() => isAllowedToProcessVersionAndSettingsCsv == true);

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.downloadBundleVersionAndSettingCsvKey);
		}

        string infoText = "CHECKING BUNDLES VERSIONS AND SETTINGS (CSV FILES)...";
        loadAssetBundleUI.LoadingAssetBundlePopup.SetNoticeInfoText(infoText);
        
        OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.CheckVersionAndSettingCsv, 0f);

        // if the tier was set to None, we will give it dev tier
        if (bundleTierType == BundleTierType.None)
        {
            Debug.LogWarning($"DownloadingAssetController: bundleTierType should not be set to BundleTierType.None. BundleTierType.Development will be automatically assigned.");
            // The change is kept on the field, so it lasts for the rest of the component's life,
            // not just this run.
            bundleTierType = BundleTierType.Development;
        }

        CsvTextContent bundleVersionCsvContent;
        // Both lookups rely on the first stage having added these entries in this same run.
        bool exist = csvTextContentLookup.TryGetValue(bundleVersionCsvName, out bundleVersionCsvContent);
        CsvTextContent bundleSettingCsvContent;
        exist = csvTextContentLookup.TryGetValue(bundleSettingsCsvName, out bundleSettingCsvContent);

        StartTimeoutCounter();
        // Both sheets must be non-empty before the stage continues; the timeout covers the wait
        // for the slower of the two.
        if (bundleVersionCsvContent.IsReady == false || bundleSettingCsvContent.IsReady == false)
        {
            yield return new WaitWhile(() => bundleVersionCsvContent.IsReady == false || bundleSettingCsvContent.IsReady == false);
        }
        StopTimeoutCounter();

        string bundleVersionCsvText = bundleVersionCsvContent.csvTextResult;
        string bundleSettingCsvText = bundleSettingCsvContent.csvTextResult;

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.downloadBundleVersionAndSettingCsvKey);
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.checkBundleVersionAndSettingKey);
		}

		// BundleReceivedData combines the version sheet and the settings sheet. An invalid result,
		// or no entry for this version and tier, ends the chain.
		BundleReceivedData bundleReceivedData = new BundleReceivedData(bundleVersionCsvText, bundleSettingCsvText);
        if (!bundleReceivedData.IsDataValid)
        {
            string errorMsg = "DownloadingAssetController: bundleReceivedData that is created using bundle google sheet is invalid. Fail to process asset bundle. Need to restart.";
            Debug.LogWarning(errorMsg);
            HandleAssetBundleIncomplete(errorMsg);
            yield break;
        }

        BundleCompleteInfo completeInfo;
        bool success = bundleReceivedData.TryGetBundleCompleteInfo(Application.version, bundleTierType, out completeInfo);
        if (!success)
        {
            string errorMsg = "DownloadingAssetController: fail to get BundleCompleteInfo for version: " + Application.version;
            Debug.LogWarning(errorMsg);
            HandleAssetBundleIncomplete(errorMsg);
            yield break;
        }

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.checkBundleVersionAndSettingKey);
		}

		// completeInfo is passed to every later stage as the source of bundle URLs.
		currentRequestCoroutine = StartCoroutine(BuildManifestBundleRequestCoroutine(completeInfo));
    }
    
    /// <summary>
    /// Third stage: downloads the manifest bundle named in completeInfo and reads the list of
    /// bundle names from it.
    /// </summary>
    private IEnumerator BuildManifestBundleRequestCoroutine(BundleCompleteInfo completeInfo)
    {
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.checkBuildManifestBundleKey);
		}
		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.CheckBundleManifest, 0f);

        BundleCompleteInfo.BundleNameCompleteInfo manifestInfo;
        bool exist = completeInfo.TryGetInfo(GoogleSheetHelper.BundleVersionHeader.manifest, out manifestInfo);

        if (!exist)
        {
            string errorMsg = "DownloadingAssetController: cannot find build manifest info to process asset bundle for version: " + completeInfo.Version;
            Debug.LogWarning(errorMsg);
            HandleAssetBundleIncomplete(errorMsg);
            yield break;
        }

        string[] bundleNames = null;
        // A crc of 0 asks Unity to skip the CRC check. With the fixed cache version, the manifest
        // itself comes from the cache while its URL is unchanged.
        using (UnityWebRequest manifestBundleRequest = UnityWebRequest.GetAssetBundle(manifestInfo.fullUrl, downloadedBundleVersion, 0))
        {
            StartTimeoutCounter();
            // The timeout covers only this manifest download, not the later cached loads.
            yield return manifestBundleRequest.Send();
            StopTimeoutCounter();
            if (manifestBundleRequest.isError)
            {
                string errorMsg = "DownloadingAssetController: buildManifestBundleRequest error! Message: " + manifestBundleRequest.error;
                Debug.LogWarning(errorMsg);
                HandleAssetBundleIncomplete(errorMsg);
                yield break;
            }

            AssetBundle assetBundle;
            bool succeed = TryGetAssetBundleContent(manifestBundleRequest, out assetBundle);
            if (!succeed)
            {
                string errorMsg = "DownloadingAssetController: cannot get AssetBundleBuildManifest from UnityWebRequest, the file might be corrupt or wrong platform.";
                Debug.LogError(errorMsg);
                HandleAssetBundleIncomplete(errorMsg);
                yield break;
            }


            // "assetbundlemanifest" is the asset name Unity gives the manifest inside a build's
            // manifest bundle.
            manifestBundle = assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
            if (manifestBundle == null)
            {
                string errorMsg = "DownloadingAssetController: AssetBundleBuildManifest is null.";
                Debug.LogError(errorMsg);
                HandleAssetBundleIncomplete(errorMsg);
                yield break;
            }

            // Every name returned here must either be cached or download successfully for startup
            // to finish.
            bundleNames = manifestBundle.GetAllAssetBundles();

            if (bundleNames == null || bundleNames.Length == 0)
            {
                string errorMsg = "DownloadingAssetController: bundleNames inside AssetBundleBuildManifest is empty.";
                Debug.LogError(errorMsg);
                HandleAssetBundleIncomplete(errorMsg);
                yield break;
            }

            // Unload(false) frees the bundle but keeps manifestBundle usable.
            assetBundle.Unload(false);
        }

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.checkBuildManifestBundleKey);
		}
		StartCoroutine(CheckCachedAndUncachedBundlesCoroutine(completeInfo, bundleNames));
    }

    /// <summary>
    /// Sorts the manifest's bundle names into those already in Unity's cache and those that must be
    /// downloaded, keeping manifest order in each list. Every name needs an entry in completeInfo;
    /// one missing name ends the chain.
    /// </summary>
    private IEnumerator CheckCachedAndUncachedBundlesCoroutine(BundleCompleteInfo completeInfo, string[] bundleNames)
    {
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.checkCachedAndUncachedBundlesKey);
		}
		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.CheckCachedAndUncachedBundles, 0f);

        List<string> cachedBundleNames = new List<string>();
        List<string> uncachedBundleNames = new List<string>();

        for (int i = 0; i< bundleNames.Length; i++)
        {
            string bundleName = bundleNames[i];

            BundleCompleteInfo.BundleNameCompleteInfo nameInfo;
            bool exist = completeInfo.TryGetInfo(bundleName, out nameInfo);
            if (!exist)
            {
                string errorMsg = "DownloadingAssetController: unable to find BundleNameCompleteInfo for bundleName: " + bundleName;
                Debug.LogWarning(errorMsg);
                HandleAssetBundleIncomplete(errorMsg);
                yield break;
            }

            // Looked up by URL and the fixed cache version, so a bundle counts as cached only if
            // this exact URL was downloaded before.
            bool isCached = Caching.IsVersionCached(nameInfo.fullUrl, downloadedBundleVersion);

            if (isCached)
            {
                cachedBundleNames.Add(bundleName);
            }
            else
            {
                uncachedBundleNames.Add(bundleName);
            }
        }

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.checkCachedAndUncachedBundlesKey);
		}
		StartCoroutine(LoadingCachedBundles(completeInfo, cachedBundleNames, uncachedBundleNames));
    }

    /// <summary>
    /// Loads each cached bundle from the local cache one at a time, with no timeout armed, and
    /// stores it by name.
    /// </summary>
    private IEnumerator LoadingCachedBundles(BundleCompleteInfo completeInfo,
                                                        List<string> cachedBundleNames,
                                                        List<string> uncachedBundleNames)
    {
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true) {
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.loadingCachedBundlesKey);
		}
		// The count is sent before any loading, so listeners know how many
		// FinishLoadingEachCachedBundle events follow.
		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.StartLoadingCachedBundles, cachedBundleNames.Count);

		int index = 0;
        foreach (string bundleName in cachedBundleNames)
        {
            BundleCompleteInfo.BundleNameCompleteInfo bundleNameCompleteInfo;
            bool contains = completeInfo.TryGetInfo(bundleName, out bundleNameCompleteInfo);

            using (UnityWebRequest bundleRequest = UnityWebRequest.GetAssetBundle(bundleNameCompleteInfo.fullUrl, downloadedBundleVersion, 0))
            {
                yield return bundleRequest.Send();
                if (bundleRequest.isError)
                {
                    string errorMessage = "DownloadingAssetController: bundleRequest from cached bundle error! " 
                                          + bundleName + " Message: " + bundleRequest.error;
                    Debug.LogWarning(errorMessage);
                    HandleAssetBundleIncomplete(errorMessage);
                    yield break;
                }

                AssetBundle assetBundle;
                bool succeed = TryGetAssetBundleContent(bundleRequest, out assetBundle);
                if (!succeed)
                {
                    string errorMsg = "DownloadingAssetController: cannot get Cached AssetBundle " + bundleName + " from UnityWebRequest, the file might be corrupt or wrong platform.";
                    Debug.LogError(errorMsg);
                    HandleAssetBundleIncomplete(errorMsg);
                    yield break;
                }

                // Dictionary.Add throws if the name is already present, for example when a new run
                // starts without a Dispose.
                loadedAssetBundleLookup.Add(bundleName, assetBundle);

                index++;
                // Raised after each bundle, carrying 1, 2 and so on up to the count announced at
                // the start.
                OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.FinishLoadingEachCachedBundle, index);
            }
        }
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true) {
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.loadingCachedBundlesKey);
		}
		// With nothing left to download, the sizing, the download gate and the analytics calls are
		// skipped and the scene load starts at once.
		if (uncachedBundleNames.Count == 0)
        {
			loadAssetBundleUI.LoadingAssetBundlePopup.SetNoticeInfoText ("ALL BUNDLES LOADED.");
            Debug.Log("DownloadingAssetController: all bundles have been cached before hand, no download required.");
            currentRequestCoroutine = StartCoroutine(LoadNextLevelAsync());
            yield break;
        }

        currentRequestCoroutine = StartCoroutine(ProcessUncachedBundlesCoroutine(completeInfo, uncachedBundleNames));
    }

    /// <summary>
    /// Divides by 1024 twice, so 5,242,880 bytes gives 5.0 and 1,572,864 gives 1.5.
    /// </summary>
    private float ConvertBytesToMegabytes(long bytes)
    {
        return (bytes / 1024f) / 1024f;
    }

    /// <summary>
    /// Fourth stage: sends a HEAD request per uncached bundle to learn its size from Content-Length
    /// and sums the sizes. It then waits on the download gate before downloading.
    /// </summary>
    private IEnumerator ProcessUncachedBundlesCoroutine(BundleCompleteInfo completeInfo, List<string> uncachedBundleNames)
    {
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.processUncachedBundlesKey);
		}
		// One FinishLoadingEachUncachedBundle event follows per bundle whose size was read.
		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.StartLoadingUncachedBundles, uncachedBundleNames.Count);

        long totalBundleSizeInBytes = 0;

        Dictionary<string, long> uncachedBundleSizeBytesLookUp = new Dictionary<string, long>();
		int index = 0;
        foreach (string bundleName in uncachedBundleNames)
        {
            BundleCompleteInfo.BundleNameCompleteInfo bundleNameCompleteInfo;
            bool contains = completeInfo.TryGetInfo(bundleName, out bundleNameCompleteInfo);

            using (UnityWebRequest headRequest = UnityWebRequest.Head(bundleNameCompleteInfo.fullUrl))
            {
                StartTimeoutCounter();
                yield return headRequest.Send();
                StopTimeoutCounter();
                // A response without the header gives null here, which fails the parse below and
                // ends the chain, as does any text that is not a whole number.
                string contentLength = headRequest.GetResponseHeader("Content-Length");
                
                long lengthInByte;
                bool succeed = long.TryParse(contentLength, out lengthInByte);
                if (!succeed)
                {
                    string errorMessage = "DownloadingAssetController: unable to find try parse long form content-length header: " + contentLength;
                    Debug.LogWarning(errorMessage);
                    HandleAssetBundleIncomplete(errorMessage);
                    yield break;
                }

                // Sizes are kept per name so the download stage can weight each bundle's progress
                // by its size.
                totalBundleSizeInBytes += lengthInByte;
                uncachedBundleSizeBytesLookUp.Add(bundleName, lengthInByte);
				index++;
				OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.FinishLoadingEachUncachedBundle, index);
			}
        }
        
        // External gate with no timeout armed; the chain pauses here, with sizes known, until the
        // gate is set.
        yield return new WaitUntil(() => isAllowedToDisplayRequestForDownloadingPopup == true);

        // Converted once for the whole total, which becomes the denominator of the download
        // progress.
        float sizeInMB = ConvertBytesToMegabytes(totalBundleSizeInBytes);

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.processUncachedBundlesKey);
		}
		currentRequestCoroutine = null;
		currentRequestCoroutine = StartCoroutine(DownloadingUncachedBundles(completeInfo, uncachedBundleSizeBytesLookUp, sizeInMB));
    }

    /// <summary>
    /// Fifth stage: downloads each uncached bundle, reporting progress across all of them by size.
    /// It stores each bundle by name, then starts the scene load.
    /// </summary>
    private IEnumerator DownloadingUncachedBundles(BundleCompleteInfo completeInfo,
                                                   Dictionary<string, long> uncachedBundleSizeBytesLookUp,
                                                   float allBundlesSizeInMB) 
    {
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.downloadingUncachedBundlesKey);
		}
        // The analytics start and finish calls wrap the downloads. They are reached only when at
        // least one bundle was not cached, and the finish call is skipped if a download fails.
        AnalyticManager.Instance.StartAssetBundleFirstTime();

        int currentDownloadNumber = 0;
        float downloadedBundleSizeInMB = 0;
        foreach (var keyValue in uncachedBundleSizeBytesLookUp)
        {
            currentDownloadNumber++;

            string bundleName = keyValue.Key;
            long bundleSizeInBytes = keyValue.Value;
            float bundleSizeInMB = ConvertBytesToMegabytes(bundleSizeInBytes);
            BundleCompleteInfo.BundleNameCompleteInfo bundleNameCompleteInfo;
            bool contains = completeInfo.TryGetInfo(bundleName, out bundleNameCompleteInfo);

            using (UnityWebRequest bundleRequest = UnityWebRequest.GetAssetBundle(bundleNameCompleteInfo.fullUrl, downloadedBundleVersion, 0))
            {
				// Not yielded on, so the loop below can poll isDone each frame and report progress
				// while the download runs; no timeout is armed around it.
				bundleRequest.Send ();
                while (!bundleRequest.isDone)
                {
                    yield return null;

                    // Progress is the size of finished bundles plus this bundle's share, over the
                    // total. With bundles of 2, 3 and 5 MB, halfway through the second one gives
                    // (0.5 × 3 + 2) / 10 = 0.35.
                    float currentBundleDownloadedSize = bundleRequest.downloadProgress * bundleSizeInMB;
                    float totalCurrentDownloadedSize = currentBundleDownloadedSize + downloadedBundleSizeInMB;
                    float progressAmount = totalCurrentDownloadedSize / allBundlesSizeInMB;

                    OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.LoadingProgressAmountUncachedBundles, progressAmount);
                }

                if (bundleRequest.isError)
                {
                    string errorMsg = "DownloadingAssetController: bundleRequest error! " + bundleName + " Message: " + bundleRequest.error;
                    Debug.LogWarning(errorMsg);
                    HandleAssetBundleIncomplete(errorMsg);
                    yield break;
                }

                AssetBundle assetBundle;
                bool succeed = TryGetAssetBundleContent(bundleRequest, out assetBundle);
                if (!succeed)
                {
                    string errorMsg = "DownloadingAssetController: cannot get Uncached AssetBundle " + bundleName + " from UnityWebRequest, the file might be corrupt or wrong platform.";
                    Debug.LogError(errorMsg);
                    HandleAssetBundleIncomplete(errorMsg);
                    yield break;
                }

                loadedAssetBundleLookup.Add(bundleName, assetBundle);
            }

            // Added only after a bundle has been stored, so the next bundle's progress starts from
            // the full size of every finished one.
            downloadedBundleSizeInMB += bundleSizeInMB;
        }

		loadAssetBundleUI.LoadingAssetBundlePopup.SetLoadingHeaderInfo("ALL BUNDLES LOADED.");
        AnalyticManager.Instance.FinishAssetBundleFirstTime();

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.downloadingUncachedBundlesKey);
		}
        currentRequestCoroutine = StartCoroutine(LoadNextLevelAsync());
    }

    /// <summary>
    /// Last stage: either switches scene at once or loads "Loading" in the background. The
    /// background path holds activation until isAllowedToChangeScene is true, then hands over to
    /// the caller's callback.
    /// </summary>
    private IEnumerator LoadNextLevelAsync()
    {
        if (LoadSceneManager.isLoadSceneInstant == true)
        {
            LoadNextLevelInstant();
            yield break;
        }

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.loadLevelAsyncKey, "Scene Name: Loading");
		}

		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.LoadLevelAsny, 0f);
		// Detached to the scene root so DontDestroyOnLoad can keep it, which leaves the popup on
		// screen across the scene switch.
		loadingAssetPopup.transform.parent = null;
		DontDestroyOnLoad (loadingAssetPopup);
		loadingAssetPopup.gameObject.SetActive (true);

        AsyncOperation asyn = SceneManager.LoadSceneAsync("Loading");
        // With activation held back, Unity stops the operation's progress at 0.9, which is why the
        // loop below waits for 0.9 and not 1.
        asyn.allowSceneActivation = false;

        while (asyn.progress < 0.9f)
        {
            yield return null;

            OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.LoadLevelAsny, asyn.progress);
        }

        // Dispose leaves this gate open, so a run after Dispose does not pause here unless the
        // gate is closed again.
        if (isAllowedToChangeScene == false)
        {
            yield return new WaitUntil(() => isAllowedToChangeScene == true);
        }


        currentRequestCoroutine = null;
		asyn.allowSceneActivation = true;
        isBusy = false;


		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.StartChangeScene, 0f);

        // Listeners are dropped right after StartChangeScene, so it is the last phase they hear.
        // The callback runs once and is cleared, so a second completion cannot call it again.
        onLoadingAssetPhaseChangedEvent = null;
        if (onFinishedCallback != null)
        {
            onFinishedCallback();
            onFinishedCallback = null;
        }

		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StopCapture (TimeCapturingHelper.loadLevelAsyncKey);
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.changeToSceneKey, "Scene Name: Loading");
		}
    }

    /// <summary>
    /// Same hand-over as the async path, but with a blocking LoadScene, no progress reports and no
    /// wait on isAllowedToChangeScene.
    /// </summary>
    private void LoadNextLevelInstant()
    {
		if (TimeCapturingHelper.isRecordLoadTimeSegment == true)
		{
			TimeCapturingHelper.StartCapture (TimeCapturingHelper.changeToSceneKey, "Scene Name: Loading");
		}

		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.LoadLevelAsny, 0f);
		loadingAssetPopup.transform.parent = null;
		DontDestroyOnLoad (loadingAssetPopup);
		loadingAssetPopup.gameObject.SetActive (true);
		// change to dummy scene here
		SceneManager.LoadScene("Loading");
		// SceneManager.LoadScene completes the switch in the next frame, so the event and callback
		// below run while the current scene is still active.
		currentRequestCoroutine = null;
		isBusy = false;

		OnLoadingAssetPhaseChangedEvent(LoadingAssetPhase.StartChangeScene, 0f);
		onLoadingAssetPhaseChangedEvent = null;
		if (onFinishedCallback != null)
		{
			onFinishedCallback();
			onFinishedCallback = null;
		}
	}

    /// <summary>
    /// Resets the countdown to the full limit; calling it again while armed restarts the 20 seconds
    /// instead of adding to them.
    /// </summary>
    private void StartTimeoutCounter()
    {
        timeoutCounter = timeoutLimit;
    }
    
    private void StopTimeoutCounter()
    {
        timeoutCounter = null;
    }

    /// <summary>
    /// Shows the update popup with a store link; no further stage starts after it.
    /// </summary>
    private void HandleVersionNotSupported()
    {
        networkErrorPopup.gameObject.SetActive(true);

        Debug.Log($"DownloadingAssetController, version not supported: {Application.version}");

        networkErrorPopup.TitleText.text = "Update Required";
        networkErrorPopup.ButtonText.text = "Get new version";
        networkErrorPopup.MessageText.text = "Please download and install the latest version of the game.";
        networkErrorPopup.ShowStoreLink = true;

        networkErrorPopup.SpawnPopup();
    }

    /// <summary>
    /// Shows the maintenance popup without a store link; no further stage starts after it.
    /// </summary>
    private void HandleGameOffline()
    {
        networkErrorPopup.gameObject.SetActive(true);

        networkErrorPopup.TitleText.text = "Maintenance";
        networkErrorPopup.ButtonText.text = "Try Again";
        networkErrorPopup.MessageText.text = "Game is currently under maintenance. Please comeback again later.";
        networkErrorPopup.ShowStoreLink = false;

        networkErrorPopup.SpawnPopup();
    }

    /// <summary>
    /// Every failure path ends here, including the timeout in Update. It only starts the popup
    /// coroutine, so callers can yield break at once.
    /// </summary>
    private void HandleAssetBundleIncomplete(string message)
    {
        StartCoroutine(ShowAssetBundleInComplete(message));
    }

    /// <summary>
    /// Waits for the external gate before showing the popup, so a failure before the gate opens is
    /// shown later instead of being lost.
    /// </summary>
    private IEnumerator ShowAssetBundleInComplete(string message)
    {
        if (isAllowedToShowErrorPopup == false)
        {
            yield return new WaitUntil(() => isAllowedToShowErrorPopup == true);
        }

        networkErrorPopup.gameObject.SetActive(true);

        networkErrorPopup.TitleText.text = "CONNECTION PROBLEM";
        networkErrorPopup.ButtonText.text = "RESTART";
        networkErrorPopup.MessageText.text = "No internet connection available.\nPlease connect to Internet and restart application.";

        networkErrorPopup.SpawnPopup();
    }

    /// <summary>
    /// Turns an exception from DownloadHandlerAssetBundle.GetContent into a logged false. Callers
    /// then handle a corrupt or wrong-platform bundle through their normal failure path.
    /// </summary>
    private bool TryGetAssetBundleContent(UnityWebRequest webRequest, out AssetBundle assetBundle)
    {
        assetBundle = null;
        try
        {
            assetBundle = DownloadHandlerAssetBundle.GetContent(webRequest);
        }
        catch (Exception e)
        {
            Debug.LogError("DownloadingAssetController: unable to get assetBundle from UnityWebRequest: " + webRequest + " exception: " + e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the shared timeout. With the 20-second limit at 60 frames per second, about 1,200
    /// frames of an armed wait pass before it fires.
    /// </summary>
    void Update()
    {
        float deltaTime = Time.deltaTime;

        if (timeoutCounter == null)
        {
            return;
        }

        float liveTime = timeoutCounter.Value;
        liveTime -= deltaTime;

        // The countdown is stored only while time remains. Reaching 0 or below disarms it first,
        // so the failure below happens once per armed wait.
        if (liveTime > 0f)
        {
            timeoutCounter = liveTime;
            return;
        }

        // time out
        timeoutCounter = null;
        // Only the stage coroutine is stopped; request coroutines it started, such as the sheet
        // downloads, keep running.
        if (currentRequestCoroutine != null)
        {
            this.StopCoroutine(currentRequestCoroutine);
        }
        HandleAssetBundleIncomplete("DownloadingAssetController: Time out! No response from the internet.");
    }
}
