/*
 * Records gameplay, store, tutorial and session events and sends each one to both Unity Analytics
 * and Firebase Analytics. Each public tracking method builds a dictionary of named values and
 * hands it to TriggerEvent. TriggerEvent can append the app version and club level, sends the
 * dictionary as a Unity custom event, and then converts it into Firebase parameters. A single
 * instance is reached through the static Instance field, which Awake sets, so tracking calls need
 * that object to have awoken first. Session timing is kept in sessionTimeStamp and, on pause, is
 * only written to the Unity log.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Analytics;
using Firebase.Analytics;

public class AnalyticManager : MonoBehaviour
{
    #region Public Enum
    /// <summary>
    /// Members reach Unity Analytics as the enum object and Firebase as the member name from
    /// ToString, so renaming a member changes the reported value.
    /// </summary>
    public enum RegisterMethod
    {
        Undefined,
        Guest,
        Facebook
    }
    /// <summary>
    /// Passed by WatchVideoAds as the benefitChosen value; as with RegisterMethod, Firebase
    /// receives the member name, e.g. "Trainingx2".
    /// </summary>
    public enum AdsRewardsBenefit
    {
        Undefined,
        HealthPacks,
        RestPacks,
        MoraleBoosters,
        Cash,
        ConditionRestore,
        Trainingx2
    }
    #endregion

    #region Public Variables
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; it is null before the object awakes and after it is
    /// destroyed, so callers that go through it need the object alive.
    /// </summary>
    public static AnalyticManager Instance;
    #endregion

    #region Private Variables
    /// <summary>
    /// Local clock time of the current session start; Start sets it, resuming from pause resets it,
    /// and OnApplicationPause measures elapsed time from it.
    /// </summary>
    private DateTime sessionTimeStamp;

    /// <summary>
    /// Parameter names for the tutorial events; changing a string changes the name under which both
    /// backends store the value.
    /// </summary>
    private string checkPointNameKey = "checkpointName";
    private string pauseStatusKey = "pauseStatus";
    private string hasFocusKey = "hasFocus";
    private string activeStateNameKey = "activeStateName";
    private string isSkipTutorialKey = "isSkipTutorial";

    /// <summary>
    /// Parameter names used by PlayCup.
    /// </summary>
    private string cupTypeKey = "cupType";
    private string liveSkipKey = "liveSkip";
    private string skipTiredPlayerKey = "skipTiredPlayer";

    /// <summary>
    /// Parameter names used by ClaimDailyRewards, one per argument.
    /// </summary>
    private string winCountKey = "winCount";
    private string isBigKey = "isBig";
    private string healthPackGainKey = "healthPackGain";
    private string restPackGainKey = "restPackGain";
    private string mBoosterGainKey = "mBoosterGain";
    private string cashGainKey = "cashGain";
    private string TokenGainKey = "TokenGain";

    /// <summary>
    /// Parameter name used by WatchVideoAds.
    /// </summary>
    private string benefitChosenKey = "benefitChosen";
    #endregion

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // A later instance that awakes overwrites this reference; DontDestroyOnLoad keeps the
        // object across scene loads so tracking survives scene changes.
        Instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Session timing starts at Start, after Awake has already published the instance.
        sessionTimeStamp = DateTime.Now;
    }

    /// <summary>
    /// Called when [destroy].
    /// </summary>
    void OnDestroy()
    {
        // Clearing the reference makes later Instance access see null instead of a destroyed
        // object.
        Instance = null;
    }

    #region General Handle Methods
    /// <summary>
    /// Triggers the event.
    /// </summary>
    /// <param name="eventID">Event I.</param>
    /// <param name="parameters">Parameters.</param>
    public void TriggerEvent( AnalyticEventID eventID, Dictionary<string, object> parameters, bool addDefaultParameters = true )
    {
        // Defaults are added to the caller's dictionary in place and before either send, so both
        // backends receive the same keys; with the flag set, a null dictionary fails here, and one
        // that already holds "Version" or "Level" makes Dictionary.Add throw.
        if (addDefaultParameters)
        {
            AddDefaultParameters(parameters);
        }

        // The enum name is the event name for both backends; Unity receives the dictionary with
        // its original value types.
        AnalyticsResult result = Analytics.CustomEvent( eventID.ToString(), parameters );
        // Firebase gets the same dictionary after the type mapping in LogFirebaseEvent.
        LogFirebaseEvent( eventID, parameters );
    }

    private void AddDefaultParameters(Dictionary<string, object> parameters)
    {
        // Reads UserManager.Instance.ClubData, so the user manager and its club data must be
        // loaded; events sent with the flag off skip this read.
        parameters.Add( "Version", Application.version );
        parameters.Add( "Level", UserManager.Instance.ClubData.ClubLevel );
    }

    /// <summary>
    /// Serializes the parameters.
    /// </summary>
    /// <returns>The parameters.</returns>
    /// <param name="parameters">Parameters.</param>
    private string SerializeParameters( Dictionary<string, object> parameters )
    {
        // Produces "key:value," for each entry with a trailing comma, e.g. {"timeSpend", 12}
        // becomes "timeSpend:12,"; an empty dictionary gives an empty string.
        StringBuilder builder = new StringBuilder();
        foreach (var param in parameters)
        {
            builder.Append( param.Key );
            builder.Append( ":" );
            builder.Append( param.Value );
            builder.Append( "," );
        }
        return builder.ToString();
    }


    /// <summary>
    /// Logs the firebase event.
    /// </summary>
    /// <param name="eventId">Event identifier.</param>
    /// <param name="parameters">Parameters.</param>
    private void LogFirebaseEvent(AnalyticEventID eventID, Dictionary<string, object> parameters)
    {
        string eventIDStr = eventID.ToString();

        // Firebase parameters take long, double or string values, so each dictionary value is
        // mapped onto one of these.
        List<Parameter> firebaseParams = new List<Parameter>();

        if (parameters != null)
        {
            foreach (var kvp in parameters)
            {
                string key = kvp.Key;
                object value = kvp.Value;

                if (value != null)
                {
                    // int widens to long and float to double without loss; bool becomes "True" or
                    // "False", and enums, DateTime and any other type become their ToString text,
                    // so a DateTime depends on the current culture.
                    if (value is int)
                        firebaseParams.Add(new Parameter(key, (long)(int)value));
                    else if (value is long)
                        firebaseParams.Add(new Parameter(key, (long)value));
                    else if (value is float)
                        firebaseParams.Add(new Parameter(key, (double)(float)value));
                    else if (value is double)
                        firebaseParams.Add(new Parameter(key, (double)value));
                    else if (value is bool)
                        firebaseParams.Add(new Parameter(key, value.ToString()));
                    else if (value is string)
                        firebaseParams.Add(new Parameter(key, value.ToString())); 
                    else
                        firebaseParams.Add(new Parameter(key, value.ToString()));
                }
                else
                {
                    // A null value is still reported, as the text "None", so the key is present in
                    // Firebase even when the caller passed nothing.
                    firebaseParams.Add( new Parameter( key, "None" ) );
                }
            }
        }
        // An empty or null dictionary logs the event with no parameters instead of an empty array.
        if (firebaseParams.Count > 0)
        {
            FirebaseAnalytics.LogEvent( eventIDStr, firebaseParams.ToArray() );
        }
        else
        {
            FirebaseAnalytics.LogEvent( eventIDStr );
        }
    }
    #endregion


    #region General Game Tracker

    /// <summary>
    /// Log-ins this instance.
    /// </summary>
    public void LogIn()
    {
        // Empty dictionary, so only the default Version and Level are attached.
        Dictionary<string, object> parameters = new Dictionary<string, object>( );
        this.TriggerEvent( AnalyticEventID.LogIn, parameters, true );
    }

    /// <summary>
    /// Log-ins the count.
    /// </summary>
    /// <param name="countUpDay">Count up day.</param>
    public void LogInCount( int countUpDay )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"countUpDay", countUpDay},
        };
        this.TriggerEvent( AnalyticEventID.LogInCount, parameters, true );
    }

    /// <summary>
    /// Screens the visit.
    /// </summary>
    /// <param name="screenName">Screen name.</param>
    /// <param name="overScreen">Over screen.</param>
    public void ScreenVisit( string screenName, string overScreen )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"screenName", screenName},
            {"overScreen", overScreen},
        };
        this.TriggerEvent( AnalyticEventID.ScreenVisit, parameters, true );
    }

    /// <summary>
    /// Checks the first launch.
    /// </summary>
    private bool CheckFirstLaunch( string key )
    {
        // PlayerPrefs returns an empty string for an unset key, so a missing key means the first
        // call.
        string timeFirstLaunch = PlayerPrefs.GetString( key );
        if (!string.IsNullOrEmpty( timeFirstLaunch ))
        {
            return false;
        }
        // Stores the current UTC time under the key so later calls see a non-empty value and
        // return false; the flag lasts as long as PlayerPrefs keeps the key on the device.
        PlayerPrefs.SetString( key, DateTime.UtcNow.ToString( ) );
        return true;
    }

    /// <summary>
    /// Firsts the launch game.
    /// </summary>
    public void FirstLaunchGame()
    {
        // The event name doubles as the PlayerPrefs key, so this event fires once per device;
        // defaults are off, so the club level is not read.
        if (!CheckFirstLaunch( AnalyticEventID.FirstLaunchGame.ToString() ))
        {
            return;
        }
        Dictionary<string, object> parameters = new Dictionary<string, object>( );
        this.TriggerEvent( AnalyticEventID.FirstLaunchGame, parameters, false );
    }

    /// <summary>
    /// Starts the asset bundle first time.
    /// </summary>
    public void StartAssetBundleFirstTime()
    {
        // Same once-only guard with its own key, independent of FirstLaunchGame.
        if (!CheckFirstLaunch( AnalyticEventID.StartAssetBundleFirstTime.ToString() ))
        {
            return;
        }
        Dictionary<string, object> parameters = new Dictionary<string, object>( );
        this.TriggerEvent( AnalyticEventID.StartAssetBundleFirstTime, parameters, false );
    }

    /// <summary>
    /// Finishes the asset bundle first time.
    /// </summary>
    public void FinishAssetBundleFirstTime()
    {
        // Uses its own key as well, so the start and finish events are each sent at most once and
        // independently of each other.
        if (!CheckFirstLaunch( AnalyticEventID.FinishAssetBundleFirstTime.ToString() ))
        {
            return;
        }
        Dictionary<string, object> parameters = new Dictionary<string, object>( );
        this.TriggerEvent( AnalyticEventID.FinishAssetBundleFirstTime, parameters, false );
    }

    #endregion

    #region Registration

    /// <summary>
    /// Firsts the registration.
    /// </summary>
    public void FirstRegistration()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( );
        this.TriggerEvent( AnalyticEventID.FirstRegistration, parameters, true );
    }

    /// <summary>
    /// Finishes the registration.
    /// </summary>
    /// <param name="registerMethod">Register method.</param>
    public void FinishRegistration( RegisterMethod registerMethod )
    {
        // The enum is stored as is; Firebase receives "Guest", "Facebook" or "Undefined".
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"registerMethod", registerMethod},
        };
        this.TriggerEvent( AnalyticEventID.FinishRegistration, parameters, true );
    }

    #endregion

    #region Training

    /// <summary>
    /// Starts the training.
    /// </summary>
    /// <param name="playersCount">Players count.</param>
    /// <param name="drills">Drills.</param>
    /// <param name="conditions">Conditions.</param>
    /// <param name="totalCondition">Total condition.</param>
    /// <param name="bonusesGained">Bonuses gained.</param>
    public void StartTraining( int playersCount, List<string> drills, List<float> conditions, float totalCondition, List<float> bonusesGained, bool isQuickTrain, bool skippedTiredPlayers )
    {
        // Lists are flattened into comma-joined strings by ListToString, so a null list throws
        // there; the two bools reach Firebase as text.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"playersCount", playersCount},
            {"drillsSelected", ListToString(drills)},
            {"drillsCND", ListToString(conditions)},
            {"totalCND", totalCondition},
            {"tbonusExp", ListToString(bonusesGained)},
            {"isQuickTrain", isQuickTrain},
            {"skipTiredPlayer", skippedTiredPlayers},
        };
        this.TriggerEvent( AnalyticEventID.StartTraining, parameters, true );
    }

    /// <summary>
    /// Quicks the train.
    /// </summary>
    /// <param name="intensity">Intensity.</param>
    public void QuickTrain( string intensity )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"intensity", intensity},
        };
        this.TriggerEvent( AnalyticEventID.QuickTrain, parameters, true );
    }

    /// <summary>
    /// Trains the role.
    /// </summary>
    /// <param name="roleSelected">Role selected.</param>
    public void TrainRole( string roleSelected )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"roleSelected", roleSelected},
        };
        this.TriggerEvent( AnalyticEventID.TrainRole, parameters, true );
    }

    /// <summary>
    /// Trains the speciality.
    /// </summary>
    /// <param name="specialitySelected">Speciality selected.</param>
    public void TrainSpeciality( string specialitySelected )
    {
        // Reported under "saSelected", not the argument name.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"saSelected", specialitySelected},
        };
        this.TriggerEvent( AnalyticEventID.TrainSpeciality, parameters, true );
    }

    #endregion

    #region My Team

    /// <summary>
    /// Changes the match time.
    /// </summary>
    /// <param name="originalTime">Original time.</param>
    /// <param name="newTime">New time.</param>
    public void ChangeMatchTime( DateTime originalTime, DateTime newTime )
    {
        // DateTime values go to Firebase as culture-dependent ToString text, not as a numeric
        // timestamp.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"originalTime", originalTime},
            {"newTime", newTime},
        };
        this.TriggerEvent( AnalyticEventID.ChangeMatchTime, parameters, true );
    }

    /// <summary>
    /// Changes the club info.
    /// </summary>
    /// <param name="didPay">If set to <c>true</c> did pay.</param>
    public void ChangeClubInfo( bool didPay )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"didPay", didPay},
        };
        this.TriggerEvent( AnalyticEventID.ChangeClubInfo, parameters, true );
    }

    #endregion

    #region Store

    /// <summary>
    /// Signs the player.
    /// </summary>
    /// <param name="playerData">Player data.</param>
    public void SignPlayer( PlayerData playerData )
    {
        // playerData is read without a null check, so a null argument throws here.
        string role = playerData.Role;
        string specialAbility;
        // Guid.Empty marks a player with no speciality, reported as an empty string; otherwise the
        // name comes from DataManager.
        if (playerData.SpecialityID != Guid.Empty)
        {
            SpecialityData specializeData = Singleton<DataManager>.Instance.GetSpecialityByID( playerData.SpecialityID );
            specialAbility = specializeData.Name;
        }
        else
        {
            specialAbility = string.Empty;
        }

        // Current tokens and cash are read from UserManager when this runs, so calling it before
        // or after the balance changes decides which amounts are reported.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"priceTokens", playerData.TokenPrice},
            {"priceCash", playerData.MarketValue},
            {"currentTokens", UserManager.Instance.UserData.goldCoin},
            {"currentCash", UserManager.Instance.UserData.money},
            {"age", playerData.Age},
            {"specialAbility", specialAbility},
            {"role", role},
        };
        this.TriggerEvent( AnalyticEventID.SignPlayer, parameters, true );
    }

    /// <summary>
    /// Items the purchased.
    /// </summary>
    /// <param name="itemType">Item type.</param>
    /// <param name="amountPurchased">Amount purchased.</param>
    /// <param name="currentAmount">Current amount.</param>
    /// <param name="tokensSpent">Tokens spent.</param>
    public void ItemsPurchased( string itemType, string amountPurchased, string currentAmount, int tokensSpent, int currentToken )
    {
        // amountPurchased and currentAmount arrive as strings and are reported as text;
        // tokensSpent and currentToken are reported as numbers.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"itemType", itemType},
            {"itemPurchased", amountPurchased},
            {"itemBefore", currentAmount},
            {"tokenSpent", tokensSpent},
            {"currentToken", currentToken},
        };
        this.TriggerEvent( AnalyticEventID.ItemsPurchased, parameters, true );
    }
        
    /// <summary>
    /// Tokenses the purchased.
    /// </summary>
    /// <param name="amountPurchased">Amount purchased.</param>
    /// <param name="currentAmount">Current amount.</param>
    public void TokensPurchased( int amountPurchased, int currentAmount, string SKU, bool isSuccessful )
    {
        // isSuccessful reaches Firebase as the text "True" or "False", so successful and failed
        // purchases share one event name.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"tokenGet", amountPurchased},
            {"tokenBefore", currentAmount},
            { "itemID", SKU},
            { "isSuccessful", isSuccessful}
        };
        this.TriggerEvent( AnalyticEventID.TokensPurchased, parameters, true );
    }

    #endregion

    #region Recovery

    /// <summary>
    /// Fullies the rest squad.
    /// </summary>
    /// <param name="currentAverageCondition">Current average condition.</param>
    /// <param name="packsUsed">Packs used.</param>
    public void FullyRestSquad( float currentAverageCondition, int packsUsed )
    {
        // "beforeCND" is also used by SpeedUpRest and RestPlayer, so the same parameter name
        // appears across the recovery events.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"beforeCND", currentAverageCondition},
            {"rpackSpend", packsUsed},
        };
        this.TriggerEvent( AnalyticEventID.FullyRestSquad, parameters, true );
    }

    /// <summary>
    /// Speeds up rest.
    /// </summary>
    /// <param name="currentAverageCondition">Current average condition.</param>
    public void SpeedUpRest( float currentAverageCondition )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"beforeCND", currentAverageCondition },
        };
        this.TriggerEvent( AnalyticEventID.SpeedUpRest, parameters, true );
    }

    /// <summary>
    /// Heals the player.
    /// </summary>
    /// <param name="packsUsed">Packs used.</param>
    /// <param name="injuryDays">Injury days.</param>
    public void HealPlayer( int packsUsed, int injuryDays )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"hpackSpend", packsUsed},
            {"injuryDuration", injuryDays},
        };
        this.TriggerEvent( AnalyticEventID.HealPlayer, parameters, true );
    }

    /// <summary>
    /// Rests the player.
    /// </summary>
    /// <param name="packsUsed">Packs used.</param>
    /// <param name="conditionBefore">Condition before.</param>
    /// <param name="conditionAfter">Condition after.</param>
    public void RestPlayer( int packsUsed, float conditionBefore, float conditionAfter )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"rpackSpend", packsUsed},
            {"beforeCND", conditionBefore},
            {"afterCND", conditionAfter},
        };
        this.TriggerEvent( AnalyticEventID.RestPlayer, parameters, true );
    }

    /// <summary>
    /// Boosts the morale.
    /// </summary>
    /// <param name="packsUsed">Packs used.</param>
    /// <param name="moraleBefore">Morale before.</param>
    public void BoostMorale( int packsUsed, int moraleBefore )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"mboostSpend", packsUsed},
            {"beforeMorale", moraleBefore},
        };
        this.TriggerEvent( AnalyticEventID.BoostMorale, parameters, true );
    }

    #endregion

    #region Facilities
    /// <summary>
    /// Rushes the facility upgrade.
    /// </summary>
    /// <param name="facility">Facility.</param>
    /// <param name="level">Level.</param>
    /// <param name="daysLeft">Days left.</param>
    /// <param name="tokensCost">Tokens cost.</param>
    /// <param name="currentTokens">Current tokens.</param>
    public void RushFacilityUpgrade( string facility, int level, int daysLeft, int tokensCost, int currentTokens )
    {
        // Token price and current balance come from the caller here, unlike the customization
        // methods, which read the balance from UserManager.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"facilityName", facility},
            {"facilityLevel", level},
            {"daysLeft", daysLeft},
            {"priceTokens", tokensCost},
            {"currentTokens", currentTokens},
        };
        this.TriggerEvent( AnalyticEventID.RushFacilityUpgrade, parameters, true );
    }
    #endregion

    #region Customization
    /// <summary>
    /// Buys the preset emblem.
    /// </summary>
    /// <param name="emblemData">Emblem data.</param>
    public void BuyPresetEmblem( ClubEmblemData emblemData )
    {
        // The premium flag goes to Firebase as text; currentTokens is the balance at the moment
        // this method runs.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"emblemID", emblemData.ID},
            {"isPremium", emblemData.IsPremium},
            {"priceTokens", emblemData.TokenPrice},
            {"currentTokens", UserManager.Instance.UserData.goldCoin},
        };
        this.TriggerEvent( AnalyticEventID.BuyPresetEmblem, parameters, true );
    }

    /// <summary>
    /// Buys the preset jersey.
    /// </summary>
    /// <param name="jerseyData">Jersey data.</param>
    public void BuyPresetJersey( ClubJerseyData jerseyData )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"jerseyID", jerseyData.ID},
            {"isPremium", jerseyData.IsPremium},
            {"priceTokens", jerseyData.TokenPrice},
            {"currentTokens", UserManager.Instance.UserData.goldCoin},
        };
        this.TriggerEvent( AnalyticEventID.BuyPresetJersey, parameters, true );
    }

    /// <summary>
    /// Buys the custom emblem.
    /// </summary>
    /// <param name="emblemData">Emblem data.</param>
    public void BuyCustomEmblem( ClubEmblemData emblemData )
    {
        // The custom emblem reports its parts instead of an ID; any non-numeric part reaches
        // Firebase as ToString text.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"shapeID", emblemData.Shape},
            {"patternID", emblemData.Pattern},
            {"symbolID", emblemData.Symbol},
            {"symbolColorID", emblemData.SymbolColour},
            {"priceTokens", emblemData.TokenPrice},
            {"currentTokens", UserManager.Instance.UserData.goldCoin},
        };
        this.TriggerEvent( AnalyticEventID.BuyCustomEmblem, parameters, true );
    }

    /// <summary>
    /// Buys the custom jersey.
    /// </summary>
    /// <param name="jerseyData">Jersey data.</param>
    public void BuyCustomJersey( ClubJerseyData jerseyData )
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"shapeID", jerseyData.Shape},
            {"patternID", jerseyData.Pattern},
            {"primaryColor", jerseyData.PrimaryColor},
            {"secondaryColor", jerseyData.SecondaryColor},
            {"priceTokens", jerseyData.TokenPrice},
            {"currentTokens", UserManager.Instance.UserData.goldCoin},
        };
        this.TriggerEvent( AnalyticEventID.BuyCustomJersey, parameters, true );
    }
    #endregion

    #region Promoter Agency

    /// <summary>
    /// Sends the player to agency.
    /// </summary>
    /// <param name="players">Players.</param>
    public void SendPlayerToAgency( List<PromoterPlayer> players )
    {
        // Fame of the first three players only, with 0 for empty slots; e.g. two players give
        // player3Fame 0, and a fourth player counts only in playersCount.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {"leagueLevel", UserManager.Instance.ClubData.ClubLevel},
            {"clubFame", UserManager.Instance.ClubData.ClubFame},
            {"playersCount", players.Count},
            {"player1Fame", players.Count > 0 ? players[0].OriginalFame : 0},
            {"player2Fame", players.Count > 1 ? players[1].OriginalFame : 0},
            {"player3Fame", players.Count > 2 ? players[2].OriginalFame : 0},
        };
        this.TriggerEvent( AnalyticEventID.SendPlayerToAgency, parameters, true );
    }

    #endregion

    #region Tutorial
    /// <summary>
    /// Tutorials the start.
    /// </summary>
    public void TutorialStart()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>(
        );
        this.TriggerEvent( AnalyticEventID.TutorialStart, parameters, true );
    }

    /// <summary>
    /// Tutorials the reach checkpoint.
    /// </summary>
    /// <param name="checkpointName">Checkpoint name.</param>
    public void TutorialCheckpointReach( string checkpointName )
    {
        // Keys come from the private name fields shared with the other tutorial methods, so the
        // checkpoint is reported under one name everywhere.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
          	{checkPointNameKey, checkpointName},
        };
        this.TriggerEvent( AnalyticEventID.TutorialCheckpointReached, parameters, true );
    }

    /// <summary>
    /// Tutorials the pause.
    /// </summary>
    /// <param name="checkpointName">Checkpoint name.</param>
    /// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
    public void TutorialPause( string checkpointName, bool pauseStatus, string activeStateName )
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        // The pause flag and active state name reach Firebase as text.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
          	{checkPointNameKey, checkpointName},
            {pauseStatusKey, pauseStatus},
            {activeStateNameKey, activeStateName},
        };
        this.TriggerEvent( AnalyticEventID.TutorialPause, parameters, true );
    }

    /// <summary>
    /// Tutorials the focus.
    /// </summary>
    /// <param name="checkpointName">Checkpoint name.</param>
    /// <param name="hasFocus">If set to <c>true</c> has focus.</param>
    public void TutorialFocus( string checkpointName, bool hasFocus, string activeStateName )
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
          	{checkPointNameKey, checkpointName},
            {hasFocusKey, hasFocus},
            {activeStateNameKey, activeStateName},
        };
        this.TriggerEvent( AnalyticEventID.TutorialFocus, parameters, true );
    }

    /// <summary>
    /// Tutorials the quit.
    /// </summary>
    /// <param name="checkpointName">Checkpoint name.</param>
    /// <param name="activeStateName">Active state name.</param>
    public void TutorialQuit( string checkpointName, string activeStateName)
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
          	{checkPointNameKey, checkpointName},
            {activeStateNameKey, activeStateName},
        };
        this.TriggerEvent( AnalyticEventID.TutorialQuit, parameters, true);
    }

    /// <summary>
    /// Starts the tutorial.
    /// </summary>
    /// <param name="isSkipTutorial">If set to <c>true</c> is skip tutorial.</param>
    public void StartTutorial( bool isSkipTutorial )
    {
        // Uses the isSkipTutorial key and a separate event ID from TutorialStart.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {isSkipTutorialKey, isSkipTutorial},
        };
        this.TriggerEvent( AnalyticEventID.StartTutorial, parameters, true );
    }
    #endregion

    #region Play Cup

    /// <summary>
    /// Plaies the cup.
    /// </summary>
    /// <param name="cupType">Cup type.</param>
    /// <param name="liveSkip">If set to <c>true</c> live skip.</param>
    /// <param name="skipTiredPlayer">If set to <c>true</c> skips the tired player.</param>
    public void PlayCup( CupMatchType cupType, bool liveSkip, bool skipTiredPlayer)
    {
        // cupType reaches Firebase as its member name.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {cupTypeKey, cupType},
            {liveSkipKey, liveSkip},
            {skipTiredPlayerKey, skipTiredPlayer},
        };
        this.TriggerEvent( AnalyticEventID.PlayCup, parameters, true );
    }

    #endregion

    #region Daily Gift System

    /// <summary>  
    /// Claims the daily rewards.
    /// </summary>
    /// <param name="winCount">Win count.</param>
    /// <param name="healthPackGain">Health pack gain.</param>
    /// <param name="restPackGain">Rest pack gain.</param>
    /// <param name="mBoosterGain">M booster gain.</param>
    /// <param name="cashGain">Cash gain.</param>
    /// <param name="TokenGain">Token gain.</param>

    public void ClaimDailyRewards( int winCount, bool isBig, int healthPackGain, int restPackGain, int mBoosterGain, int cashGain, int TokenGain )
    {
        // Seven values under the field-held keys; all are ints except isBig.
        Dictionary<string, object> parameters = new Dictionary<string, object>( )
        {
            {winCountKey, winCount},
            {isBigKey, isBig},
            {healthPackGainKey, healthPackGain},
            {restPackGainKey, restPackGain},
            {mBoosterGainKey, mBoosterGain},
            {cashGainKey, cashGain},
            {TokenGainKey, TokenGain},
        };
        this.TriggerEvent( AnalyticEventID.ClaimDailyRewards, parameters, true );
    }

    #endregion

    #region AdsSystem
    /// <summary>
    /// Watchs the video ads.
    /// </summary>
    /// <param name="type">Type.</param>
    public void WatchVideoAds(AdsRewardsBenefit type)
    {
        // type is stored as the enum value, so Firebase sees its member name.
        Dictionary<string, object> parameters = new Dictionary<string, object>( ) {
            { benefitChosenKey, type }
        };
        this.TriggerEvent( AnalyticEventID.WatchVideoAds, parameters, true );
    }
    #endregion

    #region Local Notification
    /// <summary>
    /// Locals the notification received.
    /// </summary>
    /// <param name="notificationName">Notification name.</param>
    public void LocalNotificationReceived( string notificationName )
    {
        // The event name is CheckLocalNotification, not the method name.
        Dictionary<string, object> parameters = new Dictionary<string, object>( ) {
            {"notiName", notificationName}
        };
        this.TriggerEvent( AnalyticEventID.CheckLocalNotification, parameters, true );
    }
    #endregion


    /// <summary>
    /// Called when [application pause].
    /// </summary>
    /// <param name="isPaused">If set to <c>true</c> is paused.</param>
    private void OnApplicationPause( bool isPaused )
    {
        // The paused branch summarizes the session; the resumed branch restarts timing so the next
        // pause measures only time since resume.
        if (isPaused)
        {
            // Without loaded user data nothing is summarized, and the session start is left as it
            // was.
            if (UserManager.Instance == null || UserManager.Instance.UserData == null)
            {
                return;
            }

            // Both spans use local clock time; the int cast drops fractions, e.g. 90.7 seconds
            // becomes 90.
            TimeSpan totalTimeSpent = DateTime.Now - sessionTimeStamp;
            TimeSpan timeSpent = DateTime.Now - MainMenuButton.OnPageSelectTimestamp;
            string lastPage = MainMenuButton.LastSelectedPage;

            Dictionary<string, object> parameters = new Dictionary<string, object>( )
            {
                {"totalTimeSpend", (int)totalTimeSpent.TotalSeconds},
                {"timeSpend", (int)timeSpent.TotalSeconds},
                {"finalPage", lastPage},
            };
            // The summary goes only to the Unity log; no analytics event is sent for it.
            Debug.Log( "MinimizeGame: " + SerializeParameters( parameters ) );
        }
        else
        {
            // Resets both timers together so totalTimeSpend and timeSpend start from the same
            // moment.
            sessionTimeStamp = DateTime.Now;
            MainMenuButton.ResetOnPageSelectTimestamp();
        }
    }

    /// <summary>
    /// Lists to string.
    /// </summary>
    /// <returns>The to string.</returns>
    /// <param name="list">List.</param>
    private string ListToString( List<float> list )
    {
        // Each value gets two decimals in the current culture's N2 format, e.g. [0.5, 12.25] gives
        // "0.50,12.25"; values of 1000 or more also get the culture's group separator, which in
        // en-US is a comma like the list separator. An empty list gives "", and a null list
        // throws.
        StringBuilder builder = new StringBuilder( );
        for (int i = 0; i < list.Count; i++)
        {
            builder.Append( string.Format( "{0:N2}", list[i] ) );
            // The separator goes only between items, so there is no trailing comma, unlike
            // SerializeParameters.
            if (i < list.Count-1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString( );
    }

    /// <summary>
    /// Lists to string.
    /// </summary>
    /// <returns>The to string.</returns>
    /// <param name="list">List.</param>
    private string ListToString( List<string> list )
    {
        // Items are appended unchanged, e.g. ["a","b"] gives "a,b", so an item containing a comma
        // reads like two items; a null item appends nothing.
        StringBuilder builder = new StringBuilder( );
        for (int i = 0; i < list.Count; i++)
        {
            builder.Append( list[i] );
            if (i < list.Count-1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString( );
    }

}
