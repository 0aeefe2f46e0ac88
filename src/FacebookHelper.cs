using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;

/// <summary>
/// A component to manage the interaction with Facebook services.
/// It should technically only be used once in the game, as a static.
/// This instance live from the beginning to the end of the game, once initialized.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
    public const int PROFILE_PIC_SIZE = 128;

    /// <summary>
    /// This class is a static, mean that it'll be accessed by other script file.
    /// </summary>
    public static FacebookHelper Instance;
    public static string FACEBOOK_POPUP_REMINDER = "FACEBOOK_POPUP_REMINDER";

    /// <summary>
    /// Stored as <RewardType, Amount>.
    /// </summary>
    public static Dictionary<string, double> FacebookLoginReward;

    public static string FacebookRewardConfigUrl = "https://docs.google.com/spreadsheets/d/e/YOUR_SPREADSHEET_ID/pub?output=csv";
    public static bool IsClaimFacebookLoginRewardDone = true;

    /// <summary>
    /// If this parameter is true, when user attempt to log in with Facebook, if no response is received within a fix duration,
    /// a new log in request will be sent until the maximum attemp is reached (See: maximumLoginAttemp).
    /// </summary>
    private bool isAllowLoginAttemp = false;

    /// <summary>
    /// Null means no retry attempt has started. Update depends on this, together with
    /// timeWaitedForLoginResponse being null, to send the first request.
    /// </summary>
    private int? currentLoginAttemp = null;
    private float? timeWaitedForLoginResponse = null;
    private UnityEvent facebookLoginCompleteEvent = new UnityEvent();

    private UnityAction<bool> recordedCallback = null;

    private float waitTimeIntervalToDisplayDebugText = 1f;

    /// <summary>
    /// In second, after this amount of time, if the login request to Facebook is not yet responsed, a new request will be sent.
    /// Only meaningful if isAllowLoginAttemp is set to true.
    /// </summary>
    private float loginAgainAfterNoResponseFor = 5;

    /// <summary>
    /// If isAllowLoginAttemp is set to true, if after this amount of attemp and the login operation is still not completed, the
    /// login operation will aborted.
    /// </summary>
    private int maximumLoginAttemp = 2;

    #region public_stuff
    
    /// <summary>
    /// Profile pictures can be accessed by using the id of users.
    /// </summary>
    public Dictionary<string, Texture2D> profilePicturesCache = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Get an indicator if this component is initialized without any error.
    /// </summary>
    public bool IsReady { get { return FB.IsInitialized; } }

    /// <summary>
    /// Know is this player under login with Facebook.
    /// </summary>
    public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

    /// <summary>
    /// Get the profile picture of this user.
    /// </summary>
    public Texture2D ProfilePicture { get { return profilePicturesCache["me"]; } }

    /// <summary>
    /// Get the profile facebook Id of this user.
    /// </summary>
    public string FacebookID { get; private set; }
    /// <summary>
    /// Get the first name of this user in English.
    /// </summary>
    public string FirstName { get; private set; }
    /// <summary>
    /// Get the last/family name of this user in English.
    /// </summary>
    public string LastName { get; private set; }

    /// <summary>
    /// Get the nickname of this user in English.
    /// </summary>
    public string ShortName { get; private set; }

    /// <summary>
    /// Get the location of this user in English.
    /// </summary>
    public string Location { get; private set; }

    void Awake()
    {
        // The last FacebookHelper to wake becomes Instance. DontDestroyOnLoad keeps it alive
        // across scene loads.
        Instance = this;
        DontDestroyOnLoad(this);

        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }


    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.LogError("Failed to initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    #endregion

    #region FB login operations

    /// <summary>
    /// Is indicate if a login operation is currently under-going. Only meaningful if isAllowLoginAttemp is set to true.
    /// </summary>
    public bool IsUnderLoginOperation { get { return recordedCallback != null; } }

    /// <summary>
    /// Counts an attempt and sends a login request. Past maximumLoginAttemp (2) it reports failure
    /// through the recorded callback and clears the state. With the defaults, the first request
    /// goes out at 0 s, a resend at 5 s, and the abort at 10 s.
    /// </summary>
    private bool TryToLogin()
    {
        if(currentLoginAttemp == null)
        {
            currentLoginAttemp = 0;
        }
        currentLoginAttemp++;
        if(currentLoginAttemp > maximumLoginAttemp)
        {
            Debug.Log("Maximum login attemp reached. Abort login operation, login unsuccessful.");
            AbortLoginOperation();
            return false;
        }

        Debug.Log("FacebookHelper: current login attemp is : " + currentLoginAttemp + ". (Maximum login attemp : " +  maximumLoginAttemp + ").");
        PrivateLogin(recordedCallback);
        // Restarts the no-response clock for this attempt. Update counts time only while this is
        // non-null.
        timeWaitedForLoginResponse = 0;
        return true;
    }

    private void ClearLoginOperationTempVariables()
    {
        currentLoginAttemp = null;
        timeWaitedForLoginResponse = null;
        recordedCallback = null;

    }

    private void OnLoginResponsedFromFacebook()
    {
        Debug.Log("FacebookHelper: received response from facebook, login operation completed. Responsed within " + timeWaitedForLoginResponse + " sec.");
        ClearLoginOperationTempVariables();
    }
    /// <summary>
    /// recordedCallback must be non-null here. The callback runs before the state is cleared, so it
    /// still sees IsUnderLoginOperation as true.
    /// </summary>
    private void AbortLoginOperation()
    {
        recordedCallback(false);
        ClearLoginOperationTempVariables();
    }

    private void UpdateWaitingForResponse(float elapsedTime)
    {
        timeWaitedForLoginResponse += elapsedTime;
        if (timeWaitedForLoginResponse < loginAgainAfterNoResponseFor)
        {
            return;
        }

        Debug.Log("No response from Facebook after FB.LogInWithReadPermissions is called for " + timeWaitedForLoginResponse + " sec. \n Will try to login again if login attemp still remain.");
        // Setting this to null before TryToLogin stops the clock while the attempt is judged.
        // TryToLogin sets it to 0 again when it resends.
        timeWaitedForLoginResponse = null;
        TryToLogin();
    }

    /// <summary>
    /// Initiate the login process with Facebook.
    /// </summary>
    public void Login(UnityAction<bool> callback)
    {
        Debug.Log("FacebookHelper: start login operation.");
        Debug.Log("FacebookHelper: login status: " + FB.IsLoggedIn);

        // With retries on, the request is only recorded here. Update sends it on the next frame
        // through TryToLogin.
        if (isAllowLoginAttemp)
        {
            recordedCallback = callback;
        }
        else
        {
            PrivateLogin(callback);
        }
    }

    private void Update()
    {
        //check the state of the login operation.
        if (!IsUnderLoginOperation || !isAllowLoginAttemp)
        {
            return;
        }
        // A null clock while a callback is recorded means no request has been sent yet for this
        // operation.
        if (timeWaitedForLoginResponse == null)
        {
            TryToLogin();
            return;
        }
        
        UpdateWaitingForResponse(Time.deltaTime);
    }

    /// <summary>
    /// Handles the login reward and the invitation to connect. Called with a bound account that has
    /// not claimed the reward, it fetches the reward sheet and claims it. Called with an unbound
    /// account, it shows the invitation unless this account has already dismissed it.
    /// </summary>
    public static void ShowFacebookLoginPopup()
    {
        if (PlayerPrefs.HasKey(FACEBOOK_POPUP_REMINDER))
        {
            // The reminder key stores the account ID it was set for. When another account is
            // signed in, the key is dropped so that account is invited again.
            bool reset = PlayerPrefs.GetString(FACEBOOK_POPUP_REMINDER) != Singleton<UserManager>.Instance.UserData.ID.ToString();
            if (reset)
            {
                PlayerPrefs.DeleteKey(FACEBOOK_POPUP_REMINDER);
            }
           
        }
        if (Singleton<UserManager>.Instance.UserData.BindFBID && !Singleton<UserManager>.Instance.UserData.IsClaimFbLoginReward)
        {
            // Marked not done until the server confirms the claim. A failed claim leaves it false.
            FacebookHelper.IsClaimFacebookLoginRewardDone = false;
            LoaderPopup.Show();
            Instance.GetFacebookRewardConfig(()=>
            {
                NetworkController.Instance.ClaimFacebookLoginReward(FacebookLoginReward, (claimSuccess, inappitem) =>
                {
                    if (claimSuccess)
                    {
                        LoaderPopup.Hide();
                        UIManager.inst.SpawnPopup("ConnectFacebookCompletePopup");
                        Singleton<UserManager>.Instance.UpdateInAppItemsAmount(inappitem);
                        FacebookHelper.IsClaimFacebookLoginRewardDone = true;
                    }
                    else
                    {
                        LoaderPopup.Hide();
                    }
                });
            });
           
        }

        if (!Singleton<UserManager>.Instance.UserData.BindFBID && !PlayerPrefs.HasKey(FacebookHelper.FACEBOOK_POPUP_REMINDER))
        {
            LoaderPopup.Show();
            Instance.GetFacebookRewardConfig(() =>
            {
                LoaderPopup.Hide();
                UIManager.inst.SpawnPopup("ConnectToFacebookPopup");
            });
           
        }
    }

    /// <summary>
    /// On success, the callback runs only after the profile-name request returns, not when the
    /// token arrives.
    /// </summary>
    private void PrivateLogin(UnityAction<bool> callback)
    {
		var perms = new List<string> { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, result =>
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("user logged in.");
                var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
                Debug.Log("facebook user id" + aToken.UserId);
                Debug.Log("facebook app permissions:");
                foreach (string perm in aToken.Permissions)
                {
                    Debug.Log(perm);
                }
                FacebookID = aToken.UserId;
                LoadProfilePicture();
                FB.API("me?fields=short_name,first_name,last_name", HttpMethod.GET,
                    userProfile =>
                    {
                        Debug.Log("me:");
                        Debug.Log(userProfile.ToString());
                        var profileDict = userProfile.ResultDictionary;
                        if (!string.IsNullOrEmpty(userProfile.Error) || profileDict == null)
                        {
                            Debug.Log("FacebookHelper: profile request failed: " + userProfile.Error);
                            callback(false);
                            return;
                        }
                        object shortName, firstName, lastName;
                        profileDict.TryGetValue("short_name", out shortName);
                        profileDict.TryGetValue("first_name", out firstName);
                        profileDict.TryGetValue("last_name", out lastName);
                        ShortName = Convert.ToString(shortName);
                        FirstName = Convert.ToString(firstName);
                        LastName = Convert.ToString(lastName);
                        Debug.Log(string.Format("{0} {1} ({2})", FirstName, LastName, ShortName));
                        callback(true);
                    });
            }
            else
            {
                Debug.Log("facebook login unsuccessful");
                Debug.Log("FacebookHelper: isCancelled : " + result.Cancelled);
                Debug.Log("FacebookHelper: Error Login : " + result.Error);
                Debug.Log("FacebookHelper: rawResult : " + result.RawResult);
                callback(false);
            }

            // A resent request can still get a late reply after the state is cleared. That reply
            // runs its own callback again.
            if (isAllowLoginAttemp)
            {
                OnLoginResponsedFromFacebook();
            }
        });
    }

    #endregion

    #region logout
    public void Logout()
    {
        if(IsUnderLoginOperation && isAllowLoginAttemp)
        {
            AbortLoginOperation();
        }
        FB.LogOut();
        //if player logout, clear cache jersey
        JerseyManager.inst.DeleteCacheJersey();

        Debug.Log("FacebookHelper: logout from Facebook.");
    }
    #endregion

    #region profile method

    /// <summary>
    /// Load profile picture via Facebook API. The result profile picture can be consumed by using ProfilePicture.
    /// </summary>
    public void LoadProfilePicture(string facebookId = "me", UnityAction<bool> callback = null)
    {
        // Asks for a square picture of PROFILE_PIC_SIZE pixels. The cache is written only when a
        // texture comes back, so GetProfilePicture throws for IDs that never loaded.
        FB.API(string.Format("{0}/picture?type=square&height={1}&width={2}", facebookId, PROFILE_PIC_SIZE, PROFILE_PIC_SIZE), HttpMethod.GET,
           result =>
           {
               Debug.Log("profile picture loaded: " + (result.Texture != null));
               if (result.Texture != null)
               {
                   profilePicturesCache[facebookId] = result.Texture;
               }
               if (callback != null)
               {
                   callback(result.Texture != null);
               }
           });
    }

    /// <summary>
    /// Get the profile picture of a specific user.
    /// </summary>
    public Texture2D GetProfilePicture(string facebookID)
    {
        return profilePicturesCache[facebookID];
    }

    public Texture2D TryGetProfilePicture(string facebookID)
    {
        return profilePicturesCache.ContainsKey(facebookID) ? profilePicturesCache[facebookID] : null;
    }

    
    public Sprite CreateSpriteFromProfilePicture(string facebookId)
    {
        // The rectangle is fixed at 128 by 128, which matches PROFILE_PIC_SIZE. The texture must
        // exist in the cache.
        return Sprite.Create(GetProfilePicture(facebookId), new Rect(0, 0, PROFILE_PIC_SIZE, PROFILE_PIC_SIZE), new Vector2());
    }


    #endregion

    #region Facebook Login Config Reader
    public void GetFacebookRewardConfig(Action onLoadConfigComplete)
    {
        StartCoroutine(GetConfigRoutine(onLoadConfigComplete));
    }
    /// <summary>
    /// Reads the published sheet as CSV. Row 0 holds the reward names and row 1 the amounts. On a
    /// network or parse error it hides the loader and stops without calling onLoadConfigComplete.
    /// </summary>
    public IEnumerator GetConfigRoutine(Action onLoadConfigComplete)
    {
        string csvText;
        using (UnityWebRequest facebookRewardConfigRequest = UnityWebRequest.Get(FacebookRewardConfigUrl))
        {
            yield return facebookRewardConfigRequest.Send();
            if (facebookRewardConfigRequest.isError)
            {
                string errorString = "DownloadingAssetController: facebookRewardConfigRequest error! Message: " + facebookRewardConfigRequest.error;
                Debug.LogWarning(errorString);
                LoaderPopup.Hide();
                yield break;
            }
            csvText = facebookRewardConfigRequest.downloadHandler.text;
        }

        List<string[]> lineList;
        bool success = GoogleSheetHelper.TryParseGoogleSheet(csvText, out lineList);

        if (!success || lineList.Count < 2)
        {
            string errorString = "FacebookRewardConfig: fail to parse config google sheet. All operation abort.";
            Debug.LogWarning(errorString);
            LoaderPopup.Hide();
            yield break;
        }

        List<string> headers = new List<string>();
        foreach (string s in lineList[0])
        {
            headers.Add(s);
        }

        FacebookLoginReward = new Dictionary<string, double>();
        // Columns are read in step with row 1. Headers outside the five reward names are skipped.
        // An amount that is not a number, or a reward name that appears twice, throws and ends the
        // routine.
        for (int index = 0; index < lineList[1].Length; ++index)
        {
            switch (headers[index])
            {
                case "Token":
                case "HealthPack":
                case "RestPack":
                case "MoralePack":
                case "Cash":
                    double reward = double.Parse(lineList[1][index]);
                    FacebookLoginReward.Add(headers[index], reward);
                    break;
            }
        }

        onLoadConfigComplete();
    }
    #endregion
}
