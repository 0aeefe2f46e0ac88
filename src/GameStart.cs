/*
 * Drives the loading screen. On Start it subscribes to DownloadingAssetController phase reports,
 * turns every controller permission flag on, starts the asset bundle load and shows the loading
 * popup. Each reported phase is mapped to a fixed bar fraction, and the uncached bundle download
 * is spread across the range between two constants and shown as an installing-data percentage. A
 * looping coroutine rotates quotes on the popup, and a delayed coroutine reports the first launch
 * to analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class GameStart : MonoBehaviour {

	public RectTransform SplashScreenCanvas;
	public CanvasGroup LoadingAnim;

    public LoadingAssetPopup loadingAssetPopup;
    public static bool SplashScreenFinished;
    /// <summary>
    /// Bar fractions used by OnLoadingAssetPhaseChanged: the uncached bundle download fills the
    /// span from 0.3 up to 0.98, and the scene change moves the bar to 0.99.
    /// </summary>
    public const float PROGRESS_LOADLEVELASNY = 0.98f;
    public const float PROGRESS_UNCACHEDBUNDLES = 0.3f;
    public const float PROGRESS_STARTCHANGSCENE = 0.99f;
    /// <summary>
    /// Handle of the most recently started quote loop, kept so StopShowingQuotes can stop it; each
    /// StartShowingQuotes call overwrites it.
    /// </summary>
    Coroutine showingQuotesCoroutine;
    public readonly float secondsToShowNewQuote = 2.5f;
    
    void Start()
	{
        // This is a plain assignment, so this handler replaces any earlier one on the controller
        // rather than adding to it.
        DownloadingAssetController.Instance.onLoadingAssetPhaseChangedEvent = OnLoadingAssetPhaseChanged;

        bool isAllowedToChangeScene = true;
        bool isAllowedToDisplayRequestForDownloadingPopup = true;
        bool isAllowedToProcessVersionAndSettingsCsv = true;
        // All three flags are true here, and the error popup flag takes its default of true, so
        // the controller starts with nothing held back.
        StartLoadingAssets(isAllowedToChangeScene, isAllowedToDisplayRequestForDownloadingPopup, isAllowedToProcessVersionAndSettingsCsv);

        loadingAssetPopup.gameObject.SetActive(true);

        StartShowingQuotes();
        StartCoroutine(SendAnalytic());
    }

    void OnLoadingAssetPhaseChanged(DownloadingAssetController.LoadingAssetPhase phase, float additionalInfo)
    {
        float barProgress = 0;
        switch (phase)
        {
            case DownloadingAssetController.LoadingAssetPhase.CheckSupportedVersions:
                barProgress = 0.07f;
                StartShowingQuotes();
                break;
            case DownloadingAssetController.LoadingAssetPhase.CheckVersionAndSettingCsv:
                barProgress = 0.1f;
                break;
            case DownloadingAssetController.LoadingAssetPhase.CheckBundleManifest:
                barProgress = 0.15f;
                break;
            case DownloadingAssetController.LoadingAssetPhase.CheckCachedAndUncachedBundles:
                barProgress = 0.2f;
                break;
            case DownloadingAssetController.LoadingAssetPhase.StartLoadingCachedBundles:
                barProgress = 0.25f;
                break;
            case DownloadingAssetController.LoadingAssetPhase.StartLoadingUncachedBundles:
                barProgress = PROGRESS_UNCACHEDBUNDLES;
                ShowInstallingDataText(0);
                break;
            case DownloadingAssetController.LoadingAssetPhase.LoadingProgressAmountUncachedBundles:
                float p = additionalInfo;
                // Mathf.Lerp clamps p to 0..1, so p = 0.5 gives 0.3 + 0.68 × 0.5 = 0.64 and the
                // text shows 64%, which is a share of the whole bar rather than of the download.
                barProgress = Mathf.Lerp(PROGRESS_UNCACHEDBUNDLES, PROGRESS_LOADLEVELASNY, p);
                int percent = (int)(barProgress * 100);
                ShowInstallingDataText(percent);
                break;
            case DownloadingAssetController.LoadingAssetPhase.LoadLevelAsny:
                barProgress = PROGRESS_LOADLEVELASNY;
                break;
            case DownloadingAssetController.LoadingAssetPhase.StartChangeScene:
                barProgress = PROGRESS_STARTCHANGSCENE;
                break;
            // Unlisted phases leave barProgress at 0, so the bar is reset to empty for them.
            default:
                break;
        }
        loadingAssetPopup.SetProgress(barProgress);
    }

    #region animation callbacks setup
    void SetupAnimationCallbacks()
    {
        AnimationHelper animHelper = SplashScreenCanvas.GetComponentInChildren<AnimationHelper>();

        // Once the splash animation ends, the download request popup and the scene change are
        // allowed and the loading popup is shown; error popups are allowed 0.75 s later by
        // AllowErrorPopupToShowCoroutine.
        animHelper.OnFinishEvent.AddListener(delegate {
            //splashscreenamination finished         
            DownloadingAssetController downloadController = DownloadingAssetController.Instance;
            downloadController.IsAllowedToDisplayRequestForDownloadingPopup = true;
            downloadController.IsAllowedToChangeScene = true;

            loadingAssetPopup.gameObject.SetActive(true);
            StartCoroutine(AllowErrorPopupToShowCoroutine());
        });

        animHelper.OnStartLoadNextSceneEvent.AddListener(delegate
        {
        });

        animHelper.OnStartLoadingAssetBundleEvent.AddListener(delegate
        {
        });

        // When the animation moves to its next logo, the controller may start processing the
        // version and settings CSV.
        animHelper.OnStartChangingToNextLogoEvent.AddListener(delegate
        {
            DownloadingAssetController downloadController = DownloadingAssetController.Instance;
            downloadController.IsAllowedToProcessVersionAndSettingsCsv = true;
        });
    }

    IEnumerator AllowErrorPopupToShowCoroutine()
    {
        yield return new WaitForSeconds(0.75f);
        DownloadingAssetController.Instance.IsAllowedToShowErrorPopup = true;
    }
    #endregion

    /// <summary>
    /// Copies the four flags onto the controller before calling StartLoadingAssetBundle, which
    /// receives OnSplashScreenFinished as its completion callback.
    /// </summary>
    void StartLoadingAssets(bool isAllowedToChangeScene, bool isAllowedToDisplayRequestForDownloadingPopup, bool isAllowedToProcessVersionAndSettingsCsv, bool isAllowedToShowErrorPopup = true)
    {        
        DownloadingAssetController controller = DownloadingAssetController.Instance;
        controller.IsAllowedToChangeScene = isAllowedToChangeScene;
        controller.IsAllowedToDisplayRequestForDownloadingPopup = isAllowedToDisplayRequestForDownloadingPopup;
        controller.IsAllowedToProcessVersionAndSettingsCsv = isAllowedToProcessVersionAndSettingsCsv;
        controller.IsAllowedToShowErrorPopup = isAllowedToShowErrorPopup;
        controller.StartLoadingAssetBundle(OnSplashScreenFinished);
    }

    void OnSplashScreenFinished()
    {
        print ("GameStart: SplashScreenFinished.");
    }

    void ShowInstallingDataText(int percent)
    {
        loadingAssetPopup.ShowStatusText("Installing Data (" + percent + "%)");
    }




	void StartShowingQuotes()
    {
        showingQuotesCoroutine = StartCoroutine(ShowQuotesCoroutine());
    }

    void StopShowingQuotes()
    {
        // Guards the case where no loop was ever started; the handle is not cleared after
        // stopping.
        if (showingQuotesCoroutine == null) return;
        StopCoroutine(showingQuotesCoroutine);
    }

    IEnumerator ShowQuotesCoroutine()
    {
        // Runs until StopShowingQuotes stops it or Unity stops the object's coroutines, showing a
        // new quote every secondsToShowNewQuote seconds.
        while(true)
        {
            loadingAssetPopup.ShowNextQuote();
            yield return new WaitForSeconds(secondsToShowNewQuote);
        }
    }



    #region alpha of each logo
    //display the anim when scene is switching
    void AnimFade(float alpha)
	{
		LoadingAnim.alpha = alpha;
	}
	
	void AnimEnd()
	{
	}
    #endregion

    /// <summary>
    /// Waits delay seconds, one by default, before reporting the first launch to AnalyticManager.
    /// </summary>
    IEnumerator SendAnalytic(float delay = 1)
    {
        yield return new WaitForSeconds(delay);
        AnalyticManager.Instance.FirstLaunchGame();
    }

}
