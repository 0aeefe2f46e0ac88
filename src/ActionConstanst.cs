/*
 * Holds the action names as compile-time string constants, grouped by feature: sign-in, squad and
 * match data, training, purchases, transfers, tutorial variants, jersey and emblem editing,
 * rewards, facilities, promoters, leaderboard and cup. Because they are const, each value is
 * copied into every caller at compile time, so changing a value means rebuilding every assembly
 * that uses it. A constant's name and its text often differ, so search by the text as well as by
 * the name.
 */
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// CA1507 flags string literals that match symbol names and suggests nameof; the suppression keeps
/// these values as fixed text that a rename cannot change.
/// </summary>
[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class ActionConstanst
{
    public const string AUTHENTICATE = "Authenticate";
    public const string REGISTER_AND_LOGIN = "RegisterAndLogin";
    public const string IS_LANG_UPDATE = "IsLangUpdate";

    /// <summary>
    /// GET_LEAGUE_DATA and GET_LEAGUE are separate actions with separate values and must not be
    /// merged.
    /// </summary>
    public const string GET_LEAGUE_DATA = "GetLeagueData";
    public const string GET_LEAGUE = "GetLeague";
    /// <summary>
    /// GET_TEAM and GET_USER are lower snake_case, unlike the PascalCase values around them; the
    /// exact casing is part of the value.
    /// </summary>
    public const string GET_TEAM = "get_team";
    public const string GET_USER = "get_user";
    public const string UPDATE_SQUAD_DATA = "UpdateSquadData";
    public const string GET_FIXTURE = "GetFixture";
    public const string GET_MATCH_CONSTRAINT = "GetMatchConstraint";
    public const string CHANGE_MATCH_TIME = "ChangeMatchTime";
    public const string GET_MATCH_PREVIEW = "GetMatchPreview";
    public const string GET_PLAYER_VIEW_DATA = "GetPlayerView";
    public const string GET_LEAGUE_STANDING = "GetLeagueStanding";
    /// <summary>
    /// The value names a live match result rather than a match record; TRAIN_PLAYERS and
    /// GET_HOME_DATA below also carry values unlike their constant names.
    /// </summary>
    public const string GET_MATCH_RECORD = "GetLiveMatchResult";
    public const string GET_MATCH_REPORT = "GetMatchReport";
    public const string TRAIN_PLAYERS = "GetTrainingResult";
    public const string USE_REST_PACKS = "UseRestPack";
    public const string USE_MORALE_PACKS = "UseMoralePack";
    public const string USE_HEALTH_PACKS = "UseHealthPack";
    public const string GET_TRAINING_BONUS = "GetTrainingBonus";
    public const string RESET_PLAYER_CONDITION = "ResetCondition";
    public const string SPEED_UP_REST = "SpeedUpRestCycle";
    public const string GET_SQUAD_DATA = "GetSquadData";

    public const string TRAIN_SPECIALITY = "TrainSpeciality";
    public const string TRAIN_ROLE = "TrainRole";

    /// <summary>
    /// Token purchases and in-app package purchases are two distinct actions.
    /// </summary>
    public const string PURCHASE_TOKENS = "PurchaseToken";
    public const string PURCHASE_PACKAGE = "PurchaseInAppPackage";

    public const string GET_TRANSFER_PLAYERS = "GetTransferPlayer";
    public const string BUY_TRANSFER_PLAYERS = "BuyTransferPlayer";
    public const string GET_TRANSFER_PLAYER_VIEW_DATA = "GetTransferPlayerView";

    public const string GET_HOME_DATA = "GetHomePageMatchPreview";
    public const string EXTEND_CONTRACT = "ExtendPlayerContract";
    public const string SELL_PLAYER = "SellPlayer";

    public const string CHANGE_PLAYER_DETAIL = "ChangePlayerDetail";
    public const string CHANGE_CLUB_DETAIL = "ChangeClubDetail";

    public const string CLAIM_GIFT_ITEM = "ClaimGiftItem";

    public const string WATCH_VIDEO_ADS = "WatchVideoAds";

    //Tutorial
    public const string UPDATE_TUTORIAL_CHECKPOINT = "TutorialCheckPoint";

    /// <summary>
    /// Tutorial actions keep their own values apart from their regular counterparts, such as
    /// GET_TUTORIAL_FIXTURE beside GET_FIXTURE, so the two flows never share an action name.
    /// </summary>
    public const string GET_TUTORIAL_TRANSFER_PLAYER = "GetTutorialTransferPlayer";
    public const string BUY_TUTORIAL_TRANSFER_PLAYER = "BuyTutorialTransferPlayer";

    public const string GET_TUTORIAL_FIXTURE = "GetTutorialFixture";
    public const string GET_TUTORIAL_MATCH_RECORD = "GetTutorialMatchResult";
    public const string GET_TUTORIAL_HOME_DATA = "GetTutorialHomePageMatchPreview";
    public const string GET_TUTORIAL_TRANSFER_PLAYER_VIEW_DATA = "GetTutorialTransferPlayerView";

    //Jersey Editor
    public const string ADD_JERSEY = "AddJersey";
    /// <summary>
    /// The jersey actions here and the emblem actions further down run in parallel: remove, set
    /// active, get parts, get free parts and get premium.
    /// </summary>
    public const string REMOVE_JERSEY = "RemoveJersey";
    public const string SET_ACTIVE_JERSEY = "SetActiveJersey";
    public const string GET_CUSTOM_JERSEY_PARTS = "GetCustomJerseyParts";
    public const string GET_FREE_CUSTOM_JERSEY_PARTS = "GetFreeCustomJerseyParts";
    public const string GET_PREMUIM_JERSEY = "GetPremuimJersey";

    //Emblem Editor
    public const string ADD_EMBLEM = "AddEmblem";
    public const string REMOVE_EMBLEM = "RemoveEmblem";
    public const string SET_ACTIVE_EMBLEM = "SetActiveEmblem";
    public const string GET_CUSTOM_EMBLEM_PARTS = "GetCustomEmblemParts";
    public const string GET_FREE_CUSTOM_EMBLEM_PARTS = "GetFreeCustomEmblemParts";
    public const string GET_PREMUIM_EMBLEM = "GetPremuimEmblem";

    public const string GET_TRAINING_REWARD = "GetTrainingReward";
    public const string CLAIM_TRAINING_REWARD = "ClaimTrainingReward";

    public const string GET_DAILY_REWARD = "GetDailyReward";
    public const string CLAIM_DAILY_REWARD = "ClaimDailyReward";
    public const string CLAIM_COMPENSATE_REWARD = "ClaimCompensateReward";
    public const string CLAIM_FACEBOOK_LOGIN_REWARD = "ClaimFacebookLoginReward";
    public const string CHECK_WORLD_RANK_WEEKLY_CALIBRATION = "CheckWorkRankWeeklyCalibration";

    public const string IS_CLUB_NAME_EXIST = "IsClubNameExist";

    public const string REGISTER_TVRIGHTS = "RegisterTVRights";
    public const string CANCEL_TVRIGHTS = "CancelTVRights";
    public const string REGISTER_SPONSORSHIP = "RegisterSponsorship";
    public const string SHOW_TOURNAMENT_REWARD_DONE = "ShowTournamentRewardDone";

    public const string SET_ACHIEVEMENT_NOTIFIED = "SetAchievementNotified";

    public const string GET_FINANCIAL_RECORD = "GetFinancialRecord";

    public const string SET_ACTIVE_STICKERS = "SetActiveAchievementSticker";
    public const string GET_CLUB_COMPARE = "GetClubCompare";

    //Facilities
    public const string UPGRADE_FACILITY = "UpgradeFacility";
    public const string RUSH_FACILITY = "RushFacility";
    public const string CHECK_UPGRADE_FACILITY = "CheckUpgradeFacility";
    public const string CHECK_FACILITY_REWARD = "CheckFacilityReward";
    /// <summary>
    /// The value carries the longer SetTicketPriceWinBonus text, not the constant's shorter name.
    /// </summary>
    public const string SET_TICKET_PRICE = "SetTicketPriceWinBonus";
    public const string CONFIRM_LIVE_MATCH = "ConfirmLiveMatch";

    public const string REGISTER_PROMOTER = "RegisterPromoter";
    public const string GET_PROMOTER_DATA = "GetPromoterData";
    /// <summary>
    /// The promoter slot and cost values drop the word Promoter, so they read GetAvailableSlot and
    /// GetRegisterCost.
    /// </summary>
    public const string GET_AVAILABLE_PROMOTER_SLOT = "GetAvailableSlot";
    public const string GET_REGISTER_PROMOTER_COST = "GetRegisterCost";
    public const string UNREGISTER_PROMOTER = "UnRegisterPromoter";

    //LeaderBoard
    public const string GET_LEADERBOARD = "GetLeaderboard";

    //Cup
    public const string GET_CUP_LOBBYINFO = "GetCupLobbyInfo";
    public const string GET_CUP_ACTIVITYFEED = "GetCupActivityFeed";
    public const string REQUEST_NEW_CUP_GAME = "RequestNewCupGame";
    public const string REQUEST_CUP_OPPONENT = "RequestCupOpponent";
    public const string GET_CUP_LEADERBOARD = "GetCupLeaderboard";
    /// <summary>
    /// CLAIM_CUP_REWARD maps to ClaimUnclaimedReward, while the daily cup claim on the next line
    /// has its own separate action.
    /// </summary>
    public const string CLAIM_CUP_REWARD = "ClaimUnclaimedReward";
    public const string CLAIM_DAILY_CUP_REWARD = "ClaimDailyCupReward";

    //Match Engine
    public const string GET_MATCH_DATA = "GetMatchData";
}
