/*
 * Signs the player in to the game server, optionally through Facebook first, or registers a new
 * account, and then loads the server's response into the game's data managers. Authenticate,
 * Register and Login each store one pending completion callback, and DispatchCallback reports the
 * shared loginSuccess flag to it. A stored Facebook id in PlayerPrefs decides whether Authenticate
 * tries Facebook before the server login. Any failed step deletes that id. After a successful
 * login or registration, DataMapping fills settings and user data, repairs a broken squad and
 * starts timers, analytics and video ads in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class AuthenticationManager : Singleton<AuthenticationManager>
{
    /// <summary>
    /// A stored value under this key means an earlier login kept a Facebook id. DataMapping and
    /// AddFacebookToAccount write it, and failed logins and LogoutFromFacebook delete it.
    /// </summary>
    private const string FACEBOOK_ID_PREF_KEY = "FACEBOOK_ID";
    public GameObject ironSourceEventsPrefab;
    /// <summary>
    /// Shared result of the last Login or RegisterComplete. DispatchCallback passes it on.
    /// </summary>
    bool loginSuccess = false;

    string _UID;
    /// <summary>
    /// Only one pending callback exists at a time. A new Login or Register replaces it, and
    /// DispatchCallback calls it at most once before clearing it.
    /// </summary>
    OnLoginCompleteCallback callBack;
    public string UID {
        get {
            return _UID;
        }
    }

    public override void Awake() {
        base.Awake();
        // Read once here. Every login and register request sends this id.
        _UID = UserManager.Instance.GetUniqueID;
        // Looks up the events object by name and creates one from the prefab only when none is in
        // the scene, so a second Awake does not make a duplicate.
        GameObject ironSourceEvents = GameObject.Find(ironSourceEventsGobName);
        if (ironSourceEvents == null) {
            Instantiate(ironSourceEventsPrefab);
        }
    }

    public delegate void OnLoginCompleteCallback(bool isSuccess);

    /// <summary>
    /// PlayerPrefs keys that GetLogInCount uses for the day counter and the time of the last
    /// counted login.
    /// </summary>
    public const string playerPerfLogInCountNumKey = "LogInCountNum";
    public const string playerPerfLogInCountDateKey = "LogInCountDate";

    public void Authenticate(OnLoginCompleteCallback onComplete) {
        Debug.Log("start authen");
        // Runs as a coroutine because the Facebook path has to wait for FacebookHelper to become
        // ready.
        StartCoroutine(AuthenticateRoutine(onComplete));
    }

    private IEnumerator AuthenticateRoutine(OnLoginCompleteCallback onComplete) {
        // Without a stored Facebook id, Facebook sign-in is skipped and the server login goes
        // ahead at once.
        if (!PlayerPrefs.HasKey(FACEBOOK_ID_PREF_KEY)) {
            Login(onComplete);
            yield break;
        }

        // Checked once per frame until the helper reports ready.
        yield return new WaitUntil(() => FacebookHelper.Instance.IsReady);

        FacebookHelper.Instance.Login((success) =>
        {
            // A failed Facebook sign-in drops the stored id so the next start skips Facebook. The
            // server login still runs either way.
            if (!success && PlayerPrefs.HasKey(FACEBOOK_ID_PREF_KEY)) {
                PlayerPrefs.DeleteKey(FACEBOOK_ID_PREF_KEY);
            }

            Login(onComplete);
        });
    }

    public void Register(UserGuestData userGuestData, OnLoginCompleteCallback callBack) {
        Debug.Log("start register");
        // RegisterComplete later reports to this callback through DispatchCallback.
        this.callBack = callBack;

        var unauthorizedIsoCodes = new List<string>
        {
            "AIA",
            "ATG",
            "BHS",
            "BR1",
            "BMU",
            "CYM",
            "CUB",
            "DMA",
            "DOM",
            "GRD",
            "HTI",
            "JAM",
            "MSR",
            "PRI",
            "KNA",
            "LCA",
            "TIO"
        };

        // The match is exact and case-sensitive. For example "JAM" becomes "BRB", but "jam" is
        // left as it is.
        if (unauthorizedIsoCodes.Any(isocode => isocode == userGuestData.Nation)) {
            userGuestData.Nation = "BRB";
        }

        // The stadium name comes from the club name, so a club named "Lions" gets "Lions's
        // Stadium".
        RegisterAndLogin(FacebookHelper.Instance.FacebookID, UID, userGuestData.Name, userGuestData.ClubName, userGuestData.City, userGuestData.ClubName + "'s Stadium", userGuestData.Nation, userGuestData.Country);
    }


    void RegisterAndLogin(string fbid, string uid, string managerName, string clubName, string city, string stadium, string nation, string country) {
        NetworkController.Instance.Register(fbid, uid, managerName, clubName, city, stadium, nation, country, RegisterComplete);
    }

    public void Login(OnLoginCompleteCallback callBack) {
        this.callBack = callBack;
        // Copies the helper's Facebook id into UserManager before the request is sent.
        UserManager.Instance.FacebookID = FacebookHelper.Instance.FacebookID;
        NetworkController.Instance.Login(FacebookHelper.Instance.FacebookID, UID, (success, data) => {
            Debug.Log("account found: " + success);
            this.loginSuccess = success;

            if (!success && PlayerPrefs.HasKey(FACEBOOK_ID_PREF_KEY)) {
                PlayerPrefs.DeleteKey(FACEBOOK_ID_PREF_KEY);
            }

            // A failure that carries a non-empty Error object reports false and returns before
            // Code is read. Other failures fall through to the parsing below.
            if (!success && data["Error"].HasValues) {
                Debug.LogError("There is error : " + data["Error"]);
                DispatchCallback();
                return;
            }

            // int.Parse throws if Code is not integer text.
            int code = int.Parse(data["Code"].ToString());
            string detail = data["Detail"].ToString();
            Debug.Log("Code:" + code + " | detail: " + detail);
            // Data is mapped only on success with code 1. A success with any other code maps
            // nothing, so it is reported as a failed login.
            if (this.loginSuccess) {
                if (code == 1) {
                    DataMapping(data);
                    DispatchCallback();
                } else {
                    Debug.Log("Server send login succeed but code is not 1 (which indicate succeed)");
                    this.loginSuccess = false;
                }
            }

            // DispatchCallback clears callBack after its first call. So when the code-1 branch has
            // already dispatched, this call does nothing. On every other path it reports
            // loginSuccess.
            DispatchCallback();
        });
    }

    public void AddFacebookToAccount(UnityAction<bool> callback) {
        LoaderPopup.Show();

        // Shows the loader, signs in to Facebook and then logs in to the server with the new
        // Facebook id and the UID. Every failure hides the loader, drops the stored id and reports
        // false.
        FacebookHelper.Instance.Login((success) =>
        {
            if (success) {
                NetworkController.Instance.Login(FacebookHelper.Instance.FacebookID, UID, (addFBSuccess, data) =>
                {
                    if (addFBSuccess) {
                        // The id is stored only after the server accepts the login.
                        PlayerPrefs.SetString(FACEBOOK_ID_PREF_KEY, FacebookHelper.Instance.FacebookID);

                        var userData = NetworkResponseHelper.GetData<UserData>(NetworkKeys.userData, data);
                        // A different account id opens a restart popup, but the flow still goes on
                        // and replaces UserData with the returned data.
                        if (userData.ID != UserManager.Instance.UserData.ID) {
                            var popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
                            popup.TitleText.text = "Logout";
                            popup.ButtonText.text = "Restart";
                            popup.MessageText.text = "You have logged in to a different account. The game will now restart.";
                        }

                        UserManager.Instance.UserData = userData;

                        // On this path the final result depends only on the reward claim, and the
                        // loader is hidden here.
                        NetworkController.Instance.ClaimFacebookLoginReward(FacebookHelper.FacebookLoginReward, (claimSuccess, inappitem) =>
                        {
                            LoaderPopup.Hide();
                            
                            if (claimSuccess) {
                                UserManager.Instance.UpdateInAppItemsAmount(inappitem, true);
                                callback.Invoke(true);
                            } else {
                                callback.Invoke(false);
                            }
                        });
                        
                    } else {
                        LoaderPopup.Hide();

                        if (PlayerPrefs.HasKey(FACEBOOK_ID_PREF_KEY)) {
                            PlayerPrefs.DeleteKey(FACEBOOK_ID_PREF_KEY);
                        }
                        callback.Invoke(false);
                    }

                });
            } else {
                LoaderPopup.Hide();
                
                if (PlayerPrefs.HasKey(FACEBOOK_ID_PREF_KEY)) {
                    PlayerPrefs.DeleteKey(FACEBOOK_ID_PREF_KEY);
                }
                callback.Invoke(false);
            }
        });
    }

    public void LogoutFromFacebook() {
        // The stored id is deleted first, so the next Authenticate goes straight to the server
        // login without Facebook.
        PlayerPrefs.DeleteKey(FACEBOOK_ID_PREF_KEY);
        FacebookHelper.Instance.Logout();
        var popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
        popup.TitleText.text = "Logout";
        popup.ButtonText.text = "Restart";
        popup.MessageText.text = "You have logged out. The game will now restart.";
    }

    void RegisterComplete(bool success, JObject netModel) {
        this.loginSuccess = success;
        if (this.loginSuccess) {
            // An empty or null Facebook id is counted as a guest registration.
            AnalyticManager.RegisterMethod registerMethod = string.IsNullOrEmpty(FacebookHelper.Instance.FacebookID) ? AnalyticManager.RegisterMethod.Guest : AnalyticManager.RegisterMethod.Facebook;
            AnalyticManager.Instance.FinishRegistration(registerMethod);

            DataMapping(netModel);
            DispatchCallback();
        } else {
            DispatchCallback();
        }
    }

    /// <summary>
    /// Calls the pending callback once with loginSuccess and clears it, so later calls do nothing
    /// until a new callback is stored.
    /// </summary>
    void DispatchCallback() {
        if (callBack != null) {
            callBack(loginSuccess);
            callBack = null;
        }
    }

    /// <summary>
    /// The order matters. UserData and SquadData must be assigned before HackFixCorruptSquad, the
    /// squad timer and the video-ads user check read them.
    /// </summary>
    void DataMapping(JObject netModel) {
        Debug.Log("<<------ netModel.Values ------>>");
        Debug.Log(netModel);

        // Keeps the stored id in line with the current session: it is written when a Facebook id
        // exists and deleted otherwise.
        if (!string.IsNullOrEmpty(FacebookHelper.Instance.FacebookID)) {
            PlayerPrefs.SetString(FACEBOOK_ID_PREF_KEY, FacebookHelper.Instance.FacebookID);
        } else if (PlayerPrefs.HasKey(FACEBOOK_ID_PREF_KEY)) {
            PlayerPrefs.DeleteKey(FACEBOOK_ID_PREF_KEY);
        }

        //Game config
        DataManager.Instance.GameSettings = NetworkResponseHelper.GetData<DataManager.GameConfig>(NetworkKeys.gameConfig, netModel);

        //ServerTime
        DataManager.Instance.SetServerTime(NetworkResponseHelper.GetData<DateTime>(NetworkKeys.serverTime, netModel));

        //User
        UserManager.Instance.UserData = NetworkResponseHelper.GetData<UserData>(NetworkKeys.userData, netModel);

        //Club
        UserManager.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, netModel);

        //Squad
        UserManager.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, netModel);

        DataManager.Instance.Positions = NetworkResponseHelper.GetData<List<DataManager.PositionData>>(NetworkKeys.positionData, netModel);
        DataManager.Instance.NewTacticData = NetworkResponseHelper.GetData<List<NewTacticData>>(NetworkKeys.tacticData, netModel);
        DataManager.Instance.SpecialityData = NetworkResponseHelper.GetData<List<SpecialityData>>(NetworkKeys.specialityData, netModel);

        //Abilities
        DataManager.Instance.SetBaseCAValue(NetworkResponseHelper.GetData<float>(NetworkKeys.baseCA, netModel));
        DataManager.Instance.QualityStarPercentIncreasePerLevel = NetworkResponseHelper.GetData<int>(NetworkKeys.qualityStarPercentIncreasePerLevel, netModel);


        //LiveMatch
        DataManager.Instance.LiveMatchSettings = NetworkResponseHelper.GetData<DataManager.LiveMatchConfig>(NetworkKeys.liveMatchConfig, netModel);

        //Special Products
        DataManager.Instance.InAppItemSettings = NetworkResponseHelper.GetData<DataManager.InAppItemConfig>(NetworkKeys.inAppItemData, netModel);

        //Master Plan
        DataManager.Instance.TrainingSettings = NetworkResponseHelper.GetData<DataManager.TrainingConfig>(NetworkKeys.trainingConfig, netModel);

        //TV Rights
        DataManager.Instance.TVRightsSettings = NetworkResponseHelper.GetData<DataManager.TVRightsConfig>(NetworkKeys.tvRightsConfig, netModel);

        //Sponsor
        DataManager.Instance.SponsorshipDetails = NetworkResponseHelper.GetData<DataManager.SponsorshipData>(NetworkKeys.sponsorshipDetails, netModel);

        //Achievement
        DataManager.Instance.Achievements = NetworkResponseHelper.GetData<List<DataManager.AchievementData>>(NetworkKeys.achievementDetails, netModel);

        //Ground
        DataManager.Instance.GroundConfig = NetworkResponseHelper.GetData<HomeGroundConfig>(NetworkKeys.groundConfig, netModel);

        DataManager.Instance.BaseMoneyPerLeagueLevel = NetworkResponseHelper.GetData<Dictionary<int, double>>(NetworkKeys.baseMoneyPerLeagueLevel, netModel);
        DataManager.Instance.WinBonusModifier = NetworkResponseHelper.GetData<double>(NetworkKeys.winBonusModifier, netModel);

        //Club Fame
        DataManager.Instance.ClubFameSettings = NetworkResponseHelper.GetData<DataManager.ClubFameConfig>(NetworkKeys.clubFameConfig, netModel);
        DataManager.Instance.PromoterSettings = NetworkResponseHelper.GetData<DataManager.PromoterConfig>(NetworkKeys.promoterConfig, netModel);

        //Facility Reward
        DataManager.Instance.FacilityReward = NetworkResponseHelper.GetData<Dictionary<string, DateTime>>(NetworkKeys.facilityReward, netModel);

        //Daily Reward
        DataManager.Instance.DailyRewardData = NetworkResponseHelper.GetData<DailyRewardData>(NetworkKeys.dailyReward, netModel);
        DataManager.Instance.SquadSettings = NetworkResponseHelper.GetData<DataManager.SquadConfig>(NetworkKeys.squadConfig, netModel);

        // Runs after the squad and settings are mapped and before the squad update timer starts,
        // so the timer begins from the repaired squad.
        HackFixCorruptSquad();

        //Update squad condition timer
        Debug.Log("time until next condition update: " + UserManager.Instance.SquadData.TimeUntilNextConditionUpdate);

        UserManager.Instance.StartSquadUpdateTimer();


        UserManager.Instance.StartCheckFacilityRewardTimer();
        UserManager.Instance.GetJerseyAndEmblemParts();

        // FIREBASE
        AnalyticManager.Instance.LogIn();

        var logInCount = GetLogInCount();
        // GetLogInCount returns 0 for a second login on the same day, so the count is logged only
        // on the first login of a new day.
        if (logInCount > 0) {
            AnalyticManager.Instance.LogInCount(logInCount);
        }

        //VIDEO ADS
        VideoAdsManager adManager = VideoAdsManager.Instance;
        if (!adManager.IsInitialized) {
            adManager.Init();
        }
        // Tells the ad manager the user has changed when the account id differs from the one it
        // was set up with.
        if (adManager.InitializedForUserID != UserManager.Instance.UserData.ID) {
            adManager.ChangeUserID();
        }
    }

    private int GetLogInCount() {
        var logInCount = PlayerPrefs.GetInt(playerPerfLogInCountNumKey, 0);
        var lastLogInDateStr = PlayerPrefs.GetString(playerPerfLogInCountDateKey);

        var currentDateTime = DateTime.Now;
        // The first login, or a missing or unreadable date, starts the counter at 1 and stores the
        // current time.
        DateTime lastLogInDate;
        if (logInCount == 0 || string.IsNullOrEmpty(lastLogInDateStr) || !DateTime.TryParse(lastLogInDateStr, out lastLogInDate)) {
            logInCount = 1;
            PlayerPrefs.SetInt(playerPerfLogInCountNumKey, logInCount);
            PlayerPrefs.SetString(playerPerfLogInCountDateKey, currentDateTime.ToString());
            return logInCount;
        }

        // The threshold is midnight after the stored login's date. If the last stored login was at
        // 23:50, a login at 00:10 the next day counts, and a stored count of 3 becomes 4. A login
        // at 22:00 on the same day returns 0.
        var lastLogInDatePlusOne = lastLogInDate.Date.AddDays(1);
        var isLogInDateNextDay = currentDateTime >= lastLogInDatePlusOne;

        if (isLogInDateNextDay) {
            logInCount++;
            PlayerPrefs.SetInt(playerPerfLogInCountNumKey, logInCount);
            PlayerPrefs.SetString(playerPerfLogInCountDateKey, currentDateTime.ToString());
            return logInCount;
        }

        // Same-day logins change nothing in PlayerPrefs.
        return 0;

    }

    /// <summary>
    /// True while the repaired squad upload is pending. The server callback clears it whether or
    /// not the upload succeeds.
    /// </summary>
    public bool lockSquadDataForHackFix;
    string ironSourceEventsGobName = "IronSourceEvents";

    /// <summary>
    /// Repairs squad data whose wicket keeper, bowler or batter lists got corrupted
    /// and sends the repaired squad to the server.
    /// </summary>
    void HackFixCorruptSquad() {
        var isCorrupt = false;
        var squadData = UserManager.Instance.SquadData;

        var wicketKeeperID = squadData.CurrentWicketKeeper;

        // An empty keeper id is repaired by giving both keeper slots to the first unit in LineUp
        // that has the Lineup role.
        if (wicketKeeperID == Guid.Empty) {
            isCorrupt = true;

            string wicketKeeperKey = "Wicket Keeper";
            Debug.LogWarning("Home: found squad corrupt data! Wicket keeper is missing!");

            var lineups = squadData.LineUp;
            foreach (var unit in lineups) {
                if (unit.Role != SquadRole.Lineup) {
                    continue;
                }

                // The first Lineup-role unit becomes the keeper.
                unit.PowerPlayLineUp = wicketKeeperKey;
                unit.RegularLineUp = wicketKeeperKey;
                wicketKeeperID = unit.PlayerID;
                break;
            }

            // If no unit has the Lineup role, the whole repair stops and nothing is sent.
            if (wicketKeeperID == Guid.Empty) {
                Debug.LogError("Home: unable to find a proper player to be assigned as wicketKeeper to fix squad corrupt data.");
                return;
            }
        }

        var bowlerList = squadData.Bolwers;

        // One bowler id that is missing from the squad's players clears the entire bowler list,
        // which is then rebuilt below.
        for (int i = 0; i < bowlerList.Count; i++) {
            var bowlerID = bowlerList[i];
            var bowler = squadData.GetPlayerData(bowlerID);

            if (bowler != null) {
                continue;
            }

            bowlerList.Clear();
            Debug.LogWarning("Home: found corrupt data! bowler ID: " + bowlerID + " is not in squad player list. Bowler list will be cleared and main bowler will be reassigned.");
            break;
        }

        // An empty bowler list first takes the unit whose PowerPlayLineUp is "Bowler A-Left". If
        // there is none, the first Lineup unit that is not the keeper is given that slot.
        if (bowlerList.Count == 0) {
            isCorrupt = true;
            string mainBowler = "Bowler A-Left";
            var lineups = squadData.LineUp;

            foreach (var unit in lineups) {
                if (unit.PowerPlayLineUp != mainBowler) {
                    continue;
                }

                bowlerList.Add(unit.PlayerID);
                break;
            }

            if (bowlerList.Count == 0) {
                foreach (var unit in lineups) {
                    if (unit.Role != SquadRole.Lineup || unit.PlayerID == wicketKeeperID) {
                        continue;
                    }

                    unit.PowerPlayLineUp = mainBowler;
                    unit.RegularLineUp = mainBowler;
                    bowlerList.Add(unit.PlayerID);
                    break;
                }
            }

            if (bowlerList.Count == 0) {
                // When no bowler can be found, the repair stops before the batter list is checked
                // and before anything is uploaded.
                Debug.LogError("Home: unable to find a proper player to be assigned as main bowler to fix squad corrupt data.");
                return;
            }
        }

        var batterList = squadData.Batters;

        // The index moves forward only when the entry is kept, because RemoveAt shifts the next
        // entry into i. For example, [a, x, b] with x missing becomes [a, b].
        for (int i = 0; i < batterList.Count;) {
            var batterID = batterList[i];
            var batter = squadData.GetPlayerData(batterID);
            if (batter == null) {
                batterList.RemoveAt(i);
                isCorrupt = true;
            } else {
                i++;
            }
        }

        // Fills the batting list up to 11 from Lineup-role units not yet listed, or until none are
        // left.
        while (batterList.Count < 11) {
            // Find returns the first match in LineUp order.
            var lineup = squadData.LineUp.Find(item => !batterList.Contains(item.PlayerID) && item.Role == SquadRole.Lineup);
            if (lineup == null) break;
            batterList.Add(lineup.PlayerID);
            isCorrupt = true;
        }

        // Fills the bowlers up to 5 in the same way, leaving out the squad's current keeper.
        while (bowlerList.Count < 5) {
            var lineup = squadData.LineUp.Find(item => !bowlerList.Contains(item.PlayerID) && item.Role == SquadRole.Lineup && item.PlayerID != squadData.CurrentWicketKeeper);
            if (lineup == null) break;
            bowlerList.Add(lineup.PlayerID);
            isCorrupt = true;
        }

        // If no check changed anything, nothing is uploaded.
        if (!isCorrupt) {
            return;
        }

        lockSquadDataForHackFix = true;

        SquadManager.UpdateSquadData();

        // The keeper list holds only the repaired or existing keeper id. The bowler and batting
        // lists are the squad's own lists.
        var subSquad = new Dictionary<string, List<Guid>>();
        var wicketKeeperList = new List<Guid>() { wicketKeeperID };
        subSquad.Add("WicketKeeperList", wicketKeeperList);
        subSquad.Add("BowlerList", squadData.Bolwers);
        subSquad.Add("BattingList", squadData.Batters);

        var param = new UpdateSquadDataRequestObject.Params {
            Formation = squadData.LineUp,
            SubSquad = subSquad,
            Tactics = squadData.NewTactics
        };

        NetworkController.Instance.UpdateSquadData(param, (success, resultData) =>
        {
            lockSquadDataForHackFix = false;
        });
    }
}
