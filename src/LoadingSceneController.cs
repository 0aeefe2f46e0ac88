/*
 * Drives the loading screen from the first server connection to either the main scene or the
 * registration panel. Start finds the loading popup and shows the version. GameStart subscribes to
 * the network controller and opens a connection; OnNetworkOpen then checks language files, and
 * that check's completion callback authenticates, ending in OnAuthenComplete. Progress is kept as
 * a 0–100 value plus a status key, and UpdateLoadingBar pushes both to the popup after each stage.
 * GameStart and OnAuthenComplete share the isReady flag so that the second of them to run calls
 * Proceed; when load-time recording is on, each stage stops one TimeCapturingHelper segment and
 * starts the next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;


public class LoadingSceneController : MonoBehaviour
{
    /// <summary>
    /// Looked up with GameObject.Find, so these must match the names of active objects in the
    /// loaded scene.
    /// </summary>
    public static string versionCanvasName = "VersionCanvas";
    public static string versionTextName = "VersionText";

    public RegisterPanel RegisterPanel;
	public RectTransform IntroAnimation;

    /// <summary>
    /// Set by whichever of GameStart and OnAuthenComplete runs first; the one that finds it already
    /// true calls Proceed.
    /// </summary>
    bool isReady = false;
    LoadingAssetPopup loadingAssetPopup;

    bool isLoaderSpawned = false;
    string loadingStatus;
    float loadingProgress;
    /// <summary>
    /// Share of the 0–100 bar split evenly across language updates; with 50 and four languages,
    /// each update adds 12.5.
    /// </summary>
    [SerializeField, Range(0.0f, 100.0f)]
    private float langUpdatePercent = 50.0f;
    /// <summary>
    /// Added once authentication succeeds, so with the defaults a successful run reaches 50 + 25 =
    /// 75 before scene loading fills the rest.
    /// </summary>
    [SerializeField, Range(0.0f, 100.0f)]
    private float authPercent = 25.0f;


    void Start()
    {
        // Stop capturing loading time (before home scene is loaded).
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            // Ends the segment that LoadHomeScene or LoadHomeSceneInstant start under this key
            // just before switching scenes.
            TimeCapturingHelper.StopCapture(TimeCapturingHelper.changeToSceneKey);
        }
        // The popup must exist under this name; UpdateLoadingBar and ShowRegisterPage use this
        // reference throughout.
        loadingAssetPopup = GameObject.Find($"LoadingPopup").GetComponent<LoadingAssetPopup>();
        // Passing false keeps the version canvas tied to this scene instead of surviving scene
        // loads.
        DisplayVersionText(false);

        GameStart();
    }

    public static void DisplayVersionText(bool dontDestroyVersionTextOnLoad = true)
    {
        GameObject versionCanvas = GameObject.Find(versionCanvasName);
        if (versionCanvas == null)
        {
            Debug.LogWarning($"LoadingSceneController: unable to find versionCanvas GameObject. If you try to display version number, it cannot be displayed");
            return;
        }

        if (dontDestroyVersionTextOnLoad)
        {
            DontDestroyOnLoad(versionCanvas);
        }
        versionCanvas.SetActive(true);

        // The text is searched only after its canvas is activated, because GameObject.Find returns
        // active objects only.
        GameObject versionTextGameObject = GameObject.Find(versionTextName);
        if (versionTextGameObject == null)
        {
            Debug.LogWarning($"LoadingSceneController: unable to find versionText game object. Version number will not be displayed.");
            return;
        }

        Text versionText = versionTextGameObject.GetComponent<Text>();
        if (versionText == null)
        {
            Debug.LogWarning($"LoadingSceneController: unable to get version text component. Version number will not be displayed.");
            return;
        }

        versionText.text = $"V. {Application.version}";
    }

    /// <summary>
    /// Uses the same lookups as DisplayVersionText, but writes the given text instead of the
    /// application version.
    /// </summary>
    public static void DebugSetTextOnVersionText(string text)
    {
        GameObject versionCanvas = GameObject.Find(versionCanvasName);
        if (versionCanvas == null)
        {
            return;
        }
        versionCanvas.SetActive(true);

        GameObject versionTextGameObject = GameObject.Find(versionTextName);
        Text versionText = versionTextGameObject.GetComponent<Text>();
        versionText.text = text;
    }

    private void GameStart()
    {
        Debug.Log($"LoadingSceneController, starting GameStartRoutine().");

        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StartCapture(TimeCapturingHelper.openNetworkConnectionKey);
        }

        Debug.Log($"LoadingSceneController, NetworkController.StartNewConnection(). Try to handshake with the server.");
        // Handlers are attached before StartNewConnection, so an open or error raised during that
        // call still reaches them.
        NetworkController.Instance.OnNetworkOpen += OnNetworkOpen;
        NetworkController.Instance.OnError += OnError;
        NetworkController.Instance.StartNewConnection();

		Debug.Log($"LoadingSceneController, calling NationUtil.Init() to initialize a value of nations");
		Util.NationUtil.Init ();

        Debug.Log($"LoadingSceneController, Check isReady, the value is : {isReady}");

        // If authentication has already finished and set isReady, proceed with the stored login
        // result; otherwise mark readiness so OnAuthenComplete proceeds later.
        if (isReady)
        {
            Debug.Log($"LoadingSceneController, proceed to check Login Status.");
            Proceed(UserManager.Instance.IsLogin);
        }
        else
        {
            Debug.Log($"LoadingSceneController, SpawnPopup(PopupList.LoadingPopup) is called");
            isReady = true;
            isLoaderSpawned = true;
        }
    }

    /// <summary>
    /// Each of these three handlers spawns the shared network error popup and changes only its
    /// texts and whether the store link is shown.
    /// </summary>
    private void HandleVersionNotSupported()
    {
        Debug.Log($"LoadingSceneController, version not supported");
        NetworkErrorPopup popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
        popup.TitleText.text = "Update Required";
        popup.ButtonText.text = "Get new version";
        popup.MessageText.text = "Please download and install the latest version of the game.";
        popup.ShowStoreLink = true;
    }

    private void HandleUnableToConnectToInternet()
    {
        Debug.Log($"LoadingSceneController, unable to connect internet");
        NetworkErrorPopup popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
        popup.TitleText.text = "No Internet";
        popup.ButtonText.text = "Try Again";
        popup.MessageText.text = "We're unable to connect to the internet. Please check your network and try again.";
        popup.ShowStoreLink = false;
    }

    private void HandleGameNotOnline(string customMessage)
    {
        Debug.Log($"LoadingSceneController, handle game not online.");
        NetworkErrorPopup popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
        popup.TitleText.text = "Maintenance";
        popup.ButtonText.text = "Try Again";
        // A null or empty customMessage falls back to the default maintenance text.
        popup.MessageText.text = string.IsNullOrEmpty(customMessage) ? "Game is currently under maintenance. Please comeback again later." : customMessage;
        popup.ShowStoreLink = false;
    }

    private void OnError(string errorDetail) 
    {
        Debug.Log("Network ERROR : " + errorDetail);
    }

    private void OnNetworkOpen()
    {
        // Stop capturing handshake server time, start capture language update time.
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StopCapture(TimeCapturingHelper.openNetworkConnectionKey);
            TimeCapturingHelper.StartCapture(TimeCapturingHelper.updateLangKey);
        }

        loadingProgress = 0;
        // Each language update advances the bar by one equal slice of langUpdatePercent.
        LocalizationManager.Instance.OnLangUpdate += (string id) =>
        {
            loadingProgress += langUpdatePercent / LocalizationManager.LanguageList.Count;
            UpdateLoadingBar();
        };
        loadingStatus = "load_update_lang";
        UpdateLoadingBar();

        // Authentication is started only from this completion callback, so it follows the language
        // check.
        LocalizationManager.Instance.CheckUpdateFromServer(
            () =>
            {
                Debug.Log("Finish checking language files.");

                loadingStatus = "load_auth";
                UpdateLoadingBar();

                // Stop capturing language update time, start capture authentication time.
                if (TimeCapturingHelper.isRecordLoadTimeSegment)
                {
                    TimeCapturingHelper.StopCapture(TimeCapturingHelper.updateLangKey);
                    TimeCapturingHelper.StartCapture(TimeCapturingHelper.authenticateKey);
                }

                AuthenticationManager.Instance.Authenticate(OnAuthenComplete);
            }
        );
    }

    private void OnAuthenComplete(bool isSuccess)
    {
        // Stop capturing authentication time.
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StopCapture(TimeCapturingHelper.authenticateKey, $"Authen Success: {isSuccess}");
        }

        Debug.Log("Login: " + isSuccess);
        // Stored so that GameStart's branch can read the result if GameStart runs after this.
        UserManager.Instance.IsLogin = isSuccess;
        if (isSuccess)
        {
            loadingStatus = "load_scene";
            loadingProgress += authPercent;
        }
        else
        {
            loadingStatus = "load_register";
            // A failed login skips scene loading, so the bar is filled at once before the register
            // page appears.
            loadingProgress = 100;
        }
        UpdateLoadingBar();

        if (isReady)
        {
            Proceed(isSuccess);
        }
        else
        {
            isReady = true;
        }
    }

    private void Proceed(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log($"LoadingSceneController, user is logged in, proceed to LoadHomeScene()");


            Debug.Log("NEXT SCENE");
            StartCoroutine(LoadHomeScene());
        }
        else
        {
            Debug.Log($"LoadingSceneController, user is not logged in, proceed to ShowRegisterPage()");
            Debug.Log("REGISTER");
            StartCoroutine(ShowRegisterPage());
        }
    }

    IEnumerator LoadHomeScene()
    {
        if (LoadSceneManager.isLoadSceneInstant)
        {
            LoadHomeSceneInstant();
            yield break;
        }

        // Start capturing process of loading home scene.
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StartCapture(TimeCapturingHelper.loadLevelAsyncKey, "Scene Name: MainScene");
        }

        // The rest of the bar maps onto load progress: starting from 75, a progress of 0.5 shows
        // 75 + 25 × 0.5 = 87.5.
        float lastPercent = loadingProgress;
        float remainingPercent = 100 - lastPercent;
        AsyncOperation asyn = SceneManager.LoadSceneAsync("MainScene");
        // While activation is held back, Unity stops reporting load progress at 0.9, which is why
        // the loop waits for 0.9 rather than 1.
        asyn.allowSceneActivation = false;
        while (asyn.progress < 0.9f)
        {
            loadingProgress = lastPercent + (remainingPercent * asyn.progress);
            UpdateLoadingBar();
            yield return null;
        }

        loadingStatus = "load_all_set";
        // The bar jumps from at most 75 + 25 × 0.9 = 97.5 to full just before the scene is allowed
        // to activate.
        loadingProgress = 100;
        UpdateLoadingBar();

        asyn.allowSceneActivation = true;

        // Stop capturing process of loading home scene.
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StopCapture(TimeCapturingHelper.loadLevelAsyncKey);
            TimeCapturingHelper.StartCapture(TimeCapturingHelper.changeToSceneKey, "Scene Name: MainScene");
        }
    }

    void LoadHomeSceneInstant()
    {
        // Start capturing process of loading home scene.
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StartCapture(TimeCapturingHelper.changeToSceneKey, "Scene Name: MainScene");
        }

        loadingStatus = "load_all_set";
        // The bar is shown at 98 and is not updated again, since LoadScene below switches scenes
        // at once.
        loadingProgress = 98;
        UpdateLoadingBar();

        SceneManager.LoadScene("MainScene");
    }

    IEnumerator ShowRegisterPage()
    {
        // The panel appears after a short delay. The popup then fades out over fadeTime and is
        // destroyed only once that time has passed.
        yield return new WaitForSeconds(0.1f);
        RegisterPanel.gameObject.SetActive(true);

        float fadeTime = 0.2f;
        loadingAssetPopup.Anim_Fade(false, fadeTime);
        yield return new WaitForSeconds(fadeTime);
        // UpdateLoadingBar must not run after this point, because its popup is gone.
        Destroy(loadingAssetPopup.gameObject);
    }

    void UpdateLoadingBar()
    {
        loadingAssetPopup.SetStatus(loadingStatus);
        // Progress is held as 0–100, but the popup takes a 0–1 fraction, so 75 becomes 0.75.
        loadingAssetPopup.SetProgress(loadingProgress / 100f);
    }

}
