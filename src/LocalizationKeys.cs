using System.Collections.Generic;

/// <summary>
/// Each field holds a key into the loaded language file, not display text. A trailing comment shows
/// the text the key is meant to produce. A key missing from the current language comes back from
/// GetText as "&lt;key&gt;".
/// </summary>
public class LocalizationKeys  {

    /// <summary>
    /// Keys used for notification titles and messages.
    /// </summary>
    public class Notification
    {
        public static string next_match_title = "next_match_title";
        public static string next_match_message = "next_match_message";
        public static string renovation_done_title = "renovation_done_title";
        public static string renovation_done_message = "renovation_done_message";
        public static string league_ended_title = "league_ended_title";
        public static string league_ended_message = "league_ended_message";
        /// <summary>
        /// Still referenced by name. The attribute only makes the compiler warn at each use.
        /// </summary>
        [System.Obsolete("Remove this soon.")]
        public static string player_contract_expire_title = "player_contract_expire_title";
        public static string player_contract_expire_message = "player_contract_expire_message";

        public static string tutorial_inactive_10m = "tutorial_inactive_10m";
        public static string tutorial_inactive_24h = "tutorial_inactive_24h";
        public static string next_match_title_15m = "next_match_title_15m";
        public static string next_match_title_1h = "next_match_title_1h";
        public static string next_match_message_15m = "next_match_message_15m";
        public static string next_match_message_1h = "next_match_message_1h";
        public static string daily_reward_title = "daily_reward_title";
        public static string daily_reward_message = "daily_reward_message";
        public static string training_reward_title = "training_reward_title";
        public static string training_reward_message = "training_reward_message";
        public static string cup_quit_before_play_title = "cup_quit_before_play_title";
        public static string cup_quit_before_play_message = "cup_quit_before_play_message";
    }

    /// <summary>
    /// Keys for menu and window text, grouped by the screen named in the comments above each block.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// A trailing comment gives the display text for orientation only. The text actually shown
        /// is whatever the language file holds for the key.
        /// </summary>
        public static string subtitle_default = "subtitle_default"; //Your gateway to fame

        //Match list
        public static string league = "league";
        public static string previously_comp = "previously_comp";

        //Match Detail
        public static string preseason_text = "preseason_text";
        public static string match_report_unavailable = "match_report_unavailable";
        public static string match_report_no_achievement = "match_report_no_achievement";

        //Menu Cash
        public static string tokens_title = "tokens_title"; //Tokens
        public static string buy_tokens = "buy_tokens"; //Get More
        //Menu Item
        public static string items = "items"; //Items
        public static string cash = "cash"; //Cash Item
        public static string health_packs = "health_packs"; //Health Packs 
        public static string morale_boosters = "morale_boosters"; //Morale Boosters
        public static string rest_packs = "rest_packs"; //Rest Packs
        //Menu Card
        public static string iap_cash = "iap_cash"; //VIP Membership
        public static string watch_video = "watch_video"; //Watch Video
        public static string get_free_button = "get_free_button"; //GET FREE
        public static string iap_health_packs = "iap_health_packs"; //Health Packs
        public static string iap_morale_boosters = "iap_morale_boosters"; //Morale Boosters
        public static string iap_rest_packs = "iap_rest_packs"; //Rest Packs
        public static string iap_confirmation = "iap_confirmation";  //Deduct
        public static string confirm = "confirm";
        public static string cancel = "cancel";

        //Preparation Window
        public static string preparation_level = "preparation_level"; //Preparation Level
        public static string match_preview = "match_preview"; //Match Preview
        public static string shirt_number_used = "shirt_number_used"; //Shirt Number Used
        //Plan Panel
        public static string orders = "orders"; //Orders
        public static string fully_recover = "fully_recover"; //Fully Recover
        public static string fully_rest = "fully_rest"; //Fully Rest
        public static string fully_boost = "fully_boost"; //Fully Boost
        public static string income = "income"; //Income

        //Match Result Window
        public static string match_report = "match_report"; //MATCH REPORT
        public static string shelf = "shelf"; //SHELF

        //Main menu
        //Club tab
        //Squad tab
        public static string squad = "squad"; //Squad
        public static string league_level = "league_level"; //League Level
        public static string club_fame = "club_fame"; //Club fame
        public static string nationality = "nationality"; //Nationality
        public static string location = "location"; //Location
        //Club Detail
        public static string club_name = "club_name";
        public static string average_quality = "average_quality"; //Average Quality
        public static string form = "form"; //Form
        public static string average_age = "average_age"; //Average Age
        public static string founded = "founded"; //Founded
        public static string budget = "budget"; //Budget
        public static string stadium = "stadium"; //Stadium
        public static string seats = "seats"; //Seats
        public static string fanclub_name = "fanclub_name"; //Fan Club Name
        public static string team_value = "team_value"; //Team Value
        public static string current_position = "current_position"; //Current Position
        /// <summary>
        /// The numbers in the sample text vary in play, yet the shown sample has no {0}
        /// placeholders. Check the language file before passing arguments to GetText for this key.
        /// </summary>
        public static string achievement_unlocked = "achievement_unlocked"; //You've unlocked 1 of the 2 achievements for this level.
        public static string sticker_unlocked = "sticker_unlocked"; //You’ve collected 1 of 2 themed stickers for this level.
        public static string club_achievements_button = "club_achievements_button"; //Club Achievements & Stickers
        public static string new_gifts = "new_gifts"; //New gifts
        public static string same_name_warning = "same_name_warning"; //The club name is already in use, please use another name.
        
        //Squad list
        public static string overview = "overview"; //OVERVIEW
        //Squad detail
        public static string team = "team"; //TEAM
        public static string quality = "quality"; //QUALITY
        public static string age = "age"; //AGE
        public static string roles = "roles"; //ROLES
        public static string specialty = "specialty"; //SPECIALTY
        public static string skills = "skills"; //SKILLS
        public static string stats = "stats"; //STATS
        public static string contract = "contract"; //CONTRACT
        //Overview
        public static string injuries = "injuries"; //INJURIES
        public static string injury = "injury"; //INJURY
        //Skill
        public static string morale = "morale"; //MORALE
        public static string condition = "condition"; //CONDITION
        //Stat
        public static string weight = "weight"; //WEIGHT
        public static string height = "height"; //HEIGHT
        public static string hand = "hand"; //HAND
        public static string right = "right"; //Right
        public static string left = "left"; //Left
        public static string your_player_fit = "your_player_fit"; //You're player is fit.
        public static string you_improve_player_health = "you_improve_player_health"; //Use health packs to improve the player's health.
        public static string you_improve_player_morale = "you_improve_player_morale"; //Use morale boosters to improve the player's morale.
        public static string you_improve_player_condition = "you_improve_player_condition"; //Use rest packs to improve the player's condition.
        //Tranfer Window
        public static string free = "free";
        public static string hire = "hire";
        /// <summary>
        /// The field name and key string differ here, so search by the string when tracing usage in
        /// language files.
        /// </summary>
        public static string hireText = "hire_text";
        /// <summary>
        /// The key ends in the number of years, so 3, 2 and 1 each have their own text.
        /// </summary>
        public static string contract_expire_3 = "contract_expire_3";
        public static string contract_expire_2 = "contract_expire_2";
        public static string contract_expire_1 = "contract_expire_1";
        public static string player_retire_this = "player_retire_this";
        //Player contract
        public static string years_left = "years_left";
        public static string renew = "renew";
        //Player detail
        public static string number = "number"; //NUMBER
        public static string name = "name"; //NAME
        public static string last_name = "last_name"; //LAST NAME
        public static string key_attributes = "key_attributes"; //key attributes
        public static string batting_skill = "batting_skill"; //Batting Skill
        public static string dexterity = "dexterity"; //Dexterity
        public static string decision_making = "decision_making"; //Decision making
        public static string anticipation = "anticipation"; //Anticipation
        public static string batting_creativity = "batting_creativity"; //Batting Creativity
        public static string bowling = "bowling"; //Bowling
        public static string catching = "catching"; //Catching
        public static string diving = "diving"; //Diving
        public static string bowl_creativity = "bowl_creativity"; //Bowl Creativity
        public static string throwing = "throwing"; //Throwing
        public static string strength = "strength"; //Strength
        public static string speed = "speed"; //Speed
        public static string stamina = "stamina"; //Stamina
        public static string reaction = "reaction"; //Reaction
        public static string communication = "communication"; //Communication
        public static string avg = "avg"; //AVG
        //Selling Player
        public static string value = "value"; //Value
        public static string wage = "wage"; //WAGE
        public static string sell_auction = "sell_auction"; //SELL BY AUCTION
        public static string sell_auction_b = "sell_auction_b"; //SET STARTING PRICE
        public static string sell_agent = "sell_agent"; //SELL TO AGENT
        public static string sell_now = "sell_now"; //SELL NOW
        public static string get_one_share = "get_one_share"; //GET ONE SHARE
        public static string you_will_earn = "you_will_earn"; //You’ll get from selling this player
        /// <summary>
        /// {0} takes the player's name or another identifying value, and must be supplied through
        /// the args overload.
        /// </summary>
        public static string sack = "sack"; //Sack {0}?
        public static string sack_to_free_space = "sack_to_free_space"; //Sack to free up a spot for new player
        public static string sack_player = "sack_player"; //Sack player
        public static string honor_contract = "honor_contract"; //Honour contract
        public static string none = "none"; //None
        public static string extend_contract = "extend_contract"; //extend contract
        public static string contract_fee = "contract_fee"; //Contract fee
        public static string duration = "duration"; //Duration
        public static string set_starting_price = "set_starting_price"; //set starting price
        public static string pay_off_cost = "pay_off_cost"; //pay off cost
        //Quit game
        public static string exit = "exit";
        public static string want_to_quit = "want_to_quit"; //Do you want to quit?
        public static string keep_playing = "keep_playing"; //Keep playing
        //Cup lobby
        public static string cup_confirm_title = "cup_confirm_title"; //TOTALBA WORLD CUP
        public static string cup_confirm_body = "cup_confirm_body";
        public static string cup_confirm_checkbox = "cup_confirm_checkbox"; //I understand
        public static string proceed = "proceed";
        public static string cup_confirm_welcome_title = "cup_confirm_welcome_title"; //TOTALBA WORLD CUP
        public static string cup_confirm_lets_proceed = "cup_confirm_lets_proceed"; //Let’s proceed to the entries
        public static string cup_confirm_view_live_match = "cup_confirm_view_live_match"; //View my live match
        public static string cup_confirm_see_result = "cup_confirm_see_result"; //See my result
        public static string finding_opponent = "finding_opponent"; //Finding Opponent
        public static string estimated_time = "estimated_time"; //Estimated at 
        public static string cup_lobby_title = "cup_lobby_title"; //TOTALBA WORLD CUP
        public static string cup_lobby_first_place_score = "cup_lobby_first_place_score"; //1st place score
        public static string cup_lobby_second_place_score = "cup_lobby_second_place_score"; //2nd place score
        public static string cup_lobby_your_score = "cup_lobby_your_score"; //Your Score
        public static string cup_lobby_reward = "cup_lobby_reward"; //Reward
        public static string cup_lobby_see_scoreboard = "cup_lobby_see_scoreboard"; //See the Scoreboard
        public static string cup_lobby_waiting = "cup_lobby_waiting"; //Waiting
        public static string cup_lobby_ongoing = "cup_lobby_ongoing"; //Ongoing
        public static string cup_lobby_calculating = "cup_lobby_calculating"; //Calculating
        public static string cup_lobby_calculating_desc = "cup_lobby_calculating_desc"; //The scores is being calculated. Please come back later to see the results.
        public static string cup_lobby_play_button = "cup_lobby_play_button"; //PLAY NOW
        public static string cup_lobby_claim_daily_rewards_button = "cup_lobby_claim_daily_rewards_button"; //CLAIM DAILY REWARDS
        public static string cup_lobby_status_busy = "cup_lobby_status_busy"; //BUSY
        public static string cup_lobby_status_locking = "cup_lobby_status_locking"; //ENTRY LOCKED
        public static string cup_lobby_status_comming_soon = "cup_lobby_status_comming_soon"; //COMING SOON
        //Cup result
        public static string cup_result_title = "cup_result_title"; //TOTALBA WORLD CUP
        public static string cup_result_main_message_place_1 = "cup_result_main_message_place_1"; //Awesome work manager! You've won the cup!
        public static string cup_result_message_place_1 = "cup_result_message_place_1"; //You'll qualify to play in the Cup proper next time, receive great rewards and show off your trophy!
        public static string cup_result_main_message_place_2_to_10 = "cup_result_main_message_place_2_to_10"; //You did not win the cup, but your score is among the top {0} entries.
        public static string cup_result_message_PLACE_2_TO_10 = "cup_result_message_PLACE_2_TO_10"; //Keep playing until the end of the tournament to get your reward
        public static string cup_result_message_no_rewards = "cup_result_message_no_rewards"; //You did not win the cup, but you’ll now qualify to play in the cup proper. Keep playing!
        public static string cup_result_reward = "cup_result_reward"; //Reward
        public static string cup_result_claim = "cup_result_claim"; //CLAIM MY REWARD
        /// <summary>
        /// The key is "done" rather than a cup_result_ prefix, so this text is shared with any
        /// other use of "done".
        /// </summary>
        public static string cup_result_done = "done";

        public static string welcome_manager = "welcome_manager"; //Welcome manager!
        public static string ask_skip_tutorial = "ask_skip_tutorial"; //Ready to find your way to the top?
        public static string skip_to_play = "skip_to_play"; //Yes, put me in charge!
        public static string go_to_tutorial = "go_to_tutorial"; //Not now, let me learn the basic.

        public static string option_general = "option_general"; //general (header)
        public static string option_change_language = "option_change_language"; //Change language
        public static string option_sound_effect = "option_sound_effect"; //Sound effect
        public static string option_background_music = "option_background_music"; //Background music
        public static string option_fackbook_login = "option_fackbook_login"; //Connect facebook
        public static string option_login = "option_login"; //login
        public static string option_logout = "option_logout"; //logout

        public static string option_terms_of_service = "option_terms_of_service"; //Terms of Services
        public static string option_privacy_policy = "option_privacy_policy"; //Privacy Policy

        public static string option_contact_us = "option_contact_us"; //Contact Us
        public static string option_social_media = "option_social_media"; //Follow our social media 
        public static string option_facebook_btn = "option_facebook_btn"; //FACEBOOK
        public static string option_facebook_txt = "option_facebook_txt"; //Share Facebook
        public static string option_twitter_btn = "option_twitter_btn"; //TWITTER
        public static string option_twitter_txt = "option_twitter_txt"; //Share Twitter (header)
        public static string option_instagram_btn = "option_instagram_btn"; //INSTAGRAM
        public static string option_instagram_txt = "option_instagram_txt"; //Share Instagram (header)
        public static string option_youtube_btn = "option_youtube_btn"; //YOUTUBE
        public static string option_youtube_txt = "option_youtube_txt"; //More Videos (header)
        /// <summary>
        /// The key uses "rateus" without an underscore, unlike the field name. Language files must
        /// match the string, not the field.
        /// </summary>
        public static string option_rate_us_btn = "option_rateus_btn"; //RATE US
        public static string option_rate_us_txt = "option_rateus_txt"; //Rate to Update (header)

        public static string rate_us_title = "rate_us_title"; //How do you like Totalba World Cup 2020?
        public static string rate_us_later = "rate_us_later"; //MAYBE LATER
        public static string rate_us_rate_now = "rate_us_rate_now"; //RATE NOW
        public static string rate_us_improve_title = "rate_us_improve_title"; //Send us your feedback?
        public static string rate_us_improve_choice1 = "rate_us_improve_choice1"; //Technical problems
        public static string rate_us_improve_choice2 = "rate_us_improve_choice2"; //Game strategy
        public static string rate_us_improve_choice3 = "rate_us_improve_choice3"; //Visuals & graphics
        public static string rate_us_improve_place_holder = "rate_us_improve_place_holder"; //Tell us more..
        public static string rate_us_improve_send = "rate_us_improve_send"; //SEND
        public static string rate_us_result_thank_you = "rate_us_result_thank_you"; //THANK YOU FOR YOUR FEEDBACK!
        public static string token_purchase_success_title = "token_purchase_success_title"; // IAP Purchase Success (Title)
        public static string token_purchase_success_message = "token_purchase_success_message"; // IAP Purchase Success (Message)
        public static string token_purchase_fail_title = "token_purchase_fail_title"; // IAP Purchase Fail (Title)
        public static string token_purchase_fail_message = "token_purchase_fail_message"; // IAP Purchase Fail (Message)
        public static string token_purchase_claimed_title = "token_purchase_claimed_title"; // IAP Purchase Claimed (Title)
        public static string token_purchase_claimed_message = "token_purchase_claimed_message"; // IAP Purchase Claimed (Message)
        //Save when leave on Squad
        public static string squad_change_title = "squad_change_title";
        public static string squad_change_message = "squad_change_message";
        /// <summary>
        /// Maps to the shared "save" key, so editing that entry changes every screen using it.
        /// </summary>
        public static string squad_change_yes = "save";
        public static string squad_change_no = "do_not_save";

        public static string squad_change_title_sell_player = "squad_change_title_sell_player";
        public static string squad_change_message_sell_player = "squad_change_message_sell_player";
        /// <summary>
        /// Reuses the same "save" and "do_not_save" keys as the plain squad change prompt.
        /// </summary>
        public static string squad_change_yes_sell_player = "save";
        public static string squad_change_no_sell_player = "do_not_save";

    }

    /// <summary>
    /// Keys for live feed text.
    /// </summary>
    public class Feed
    {
        public static string cup_no_live_feed = "cup_no_live_feed"; //Oops! Looks like someone beat you to it before you could kick off
    }

    /// <summary>
    /// Keys for reward popups. daily_reward_title has the same string as the Notification entry, so
    /// both show one shared text.
    /// </summary>
    public class Reward
    {
        public static string congrats = "congrats";
        public static string first_place = "first_place";
        public static string qualitfied_place = "qualitfied_place";
        public static string try_again = "try_again";
        public static string disqualified_place = "disqualified_place";
        public static string daily_reward_title = "daily_reward_title";
        public static string cup_daily_info = "cup_daily_info";
        public static string cup_daily_title = "cup_daily_title";
        public static string cup_your_win = "cup_your_win";
    }

    /// <summary>
    /// Keys for match screens. Trailing comments list the placeholders each format string expects.
    /// </summary>
    public class Match
    {
        //Match Feed Panel
        public static string match_rescheduled = "match_rescheduled"; //Match rescheduled
        public static string live_starting = "live_starting"; //Your match is about to start. Try again after it.
        public static string match_game_progress = "match_game_progress"; //Your match is in progress. Try again after it.
        /// <summary>
        /// A C# identifier cannot start with a digit, so the field name spells out the number while
        /// the key keeps "2nd".
        /// </summary>
        public static string second_inning_begun = "2nd_inning_begun"; //2ND_INNING_BEGUN
        public static string powerplay_overs_ended = "powerplay_overs_ended"; // Powerplay overs ended
        /// <summary>
        /// Expects two arguments, {0} and {1}, in that order. Fewer arguments make string.Format
        /// throw.
        /// </summary>
        public static string won_by_runs = "won_by_runs"; // WON_By_RUNS - {0}{1}
        public static string won_by_wickets = "won_by_wickets"; // WON_by_wickets - {0}{1}
        public static string balls_left = "balls_left"; // BALLS-LEFT - {0}
        public static string won_the_toss = "won_the_toss"; // WON_THE_TOSS - {0} {1}
        public static string team_won = "team_won"; // TEAM_WON - {0}
        public static string team_tied = "team_tied"; // TEAM_TIED - {0}
        public static string team_lost = "team_lost"; // TEAM_LOST - {0}
        public static string bat = "bat"; // BAT
        public static string bowl = "bowl"; // BOWL
        public static string winner = "winner"; // Winner
        public static string runs_to_win = "runs_to_win"; // RUNS TO WIN

        //MatchUpProgressPanel
        public static string started = "started";//Started
        public static string nextMatch = "next_match";//Next match

        //PrepareMatchPanel
        public static string veryPoor = "very_poor";//Very Poor
        public static string poor = "poor";//Poor
        public static string normal = "normal";//Normal
        public static string good = "good";//Good
        public static string excellent = "excellent";//Excellent
        public static string prepareFull = "prepare_full";//Full
        public static string prepareBetter = "prepare_better";//Better

        //LivePanel
        public static string liveTitle = "live_title";//LIVE
        public static string overs = "overs";//Over

        //MatchReportPanel
        public static string statistics_unavailable = "statistics_unavailable";//Statistics Unavailable

        //StatisticCanvas
        public static string runs = "runs";//RUNS
        public static string boundary4 = "boundary4";//BOUNDARY(4)
        public static string boundary6 = "boundary6";//BOUNDARY(6)
        public static string avg_strike_rate = "avg_strike_rate";//AVG. STRIKE RATE
        public static string avg_econ_rate = "avg_econ_rate";//AVG. ECON. RATE
        public static string wickets_taken = "wickets_taken";//WICKETS TAKEN
        public static string extras = "extras";//EXTRAS (4, 5, and wd)
        public static string thirties = "thirties";//THIRTIES
        public static string centuries = "centuries";//CENTURIES
        public static string run_rate = "run_rate";//RUN RATE

        //ResultPanel
        public static string venue = "venue";//Venue
        public static string attendance = "attendance";//Attendance
        public static string attendance_low = "attendance_low";//Very Low
        public static string match_ended = "match_ended";// Match ended (without overs)
        public static string rewards = "rewards";//REWARDS
        public static string ratings = "ratings";//RATINGS
        public static string comp_income = "comp_income";//Competition Income
        public static string health_packs_reward = "health_packs_reward";//Health Packs
        public static string rest_packs_reward = "rest_packs_reward";//Rest Packs
        public static string team_won_reward = "team_won_reward";//Team WON
        public static string token_reward = "token_reward";//Tickets
        public static string home_reward = "home_reward";//You’re playing at home
        //PrepareMatchPanel
        public static string formation = "formation";//Formation
        public static string powerplay = "powerplay";//Power play
        public static string regular_play = "regular_play";//Regular play
        public static string home_team = "home_team";//Home team
        public static string away_team = "away_team";//Away team
        public static string both = "both";//Both

        public static string live_prepare = "live_prepare";//PREPARE
        public static string parking_cap = "parking_cap";//Not enough parking for all your fans
    }


    /// <summary>
    /// Keys for the squad game screens. The class name is spelled this way in code and must be
    /// referenced as written.
    /// </summary>
    public class Sqaud
    {
        //Squadgame

        public static string in_mode_regular = "in_mode_regular";
        public static string in_mode_powerplay = "in_mode_powerplay";
        public static string cannot_swap = "cannot_swap";
        public static string saved_changes = "saved_changes";
        public static string cannot_wicket_to_bowler = "cannot_wicket_to_bowler";
        public static string save = "save";
        public static string cancel = "cancel";

        // SquadPlayerDetailPanel
        public static string bowlers = "bowlers";
        public static string batsmen = "batsmen";

        // LiveMatchPanel
        public static string toss_decision = "toss_decision";
        public static string batting_tactics = "batting_tactics";
        public static string fielding_tactics = "fielding_tactics";

        /// <summary>
        /// Maps tactic option names, which must match exactly including spaces and case, to
        /// language keys. A name not listed here has no entry, so an indexer lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> tacticOptionNameToLocalizationKey = new Dictionary<string, string>
        {
            {"Random",            "random_toss"},
            {"Bat",               "bat_toss"},
            {"Bowl",              "bowl_toss"},
            {"Very Offensive",    "voffensive"},
            {"Offensive",         "offensive"},
            {"Normal",            "normal"},
            {"Very Defensive",    "vdefensive"},
            {"Defensive",         "defensive"},
            {"Running",           "running_tactics"},
        };


    }

    public class Train
    {
        //Subtitle
        public static string select_player_drill_to_train = "select_player_drill_to_train"; //Select drill to train
        public static string ready_to_train = "ready_to_train"; //Ready to Train
        public static string select_player_to_train = "select_player_to_train"; //Select player to train
        public static string select_drills_to_train = "select_drills_to_train";
    

        public static string overall_team_cond = "overall_team_cond";
        public static string report_positive = "report_positive";
        public static string report_negative = "report_negative";
        public static string start_training = "start_training";
    }

    public class Player
    {
        public static string quality_description = "quality_description";
        public static string pause_role = "pause_role"; //Pause role confirmation (Plan window)
        public static string pause_specialty = "pause_specialty"; //Pause specialty confirmation (Plan window)
        public static string resume_training = "resume_training"; //Resume training confirmation (Plan window)
        public static string question_text_1 = "question_text_1"; //Question text 1
        public static string already_purchased = "already_purchased"; //Already Purchased
        public static string fit = "fit"; //Fit
        public static string quality_batting_percent = "quality_batting_percent";
        public static string quality_batting_number = "quality_batting_number";
        public static string quality_fielding_percent = "quality_fielding_percent";
        public static string quality_fielding_number = "quality_fielding_number";
        public static string quality_physic_percent = "quality_physic_percent";
        public static string quality_physic_number = "quality_physic_number";
        public static string sell_complete = "sell_complete";
    }

    public class Club {
        public static string fame_gift_claimed = "fame_gift_claimed";
        public static string sponsor_unavailable = "sponsor_unavailable";
        public static string sign = "sign";
        public static string signed = "signed";
        public static string gamble_unavailable = "gamble_unavailable";
    }

    /// <summary>
    /// Time and season keys. Those with {0} need a numeric argument.
    /// </summary>
    public class Time
    {
        public static string week = "week";
        public static string day = "day";

        public static string today  = "today";
        public static string mins_ago = "mins_ago";
        public static string mins_left = "mins_left"; //mins remaining

        public static string season_day = "season_day"; //Season Day
        public static string off_season = "off_season"; //Off season
        public static string days_count = "days_count"; //{0} Days
    }

    public class MatchReport
    {
        /// <summary>
        /// The field name is plural but the key is the singular "steal_wicket".
        /// </summary>
        public static string steal_wickets = "steal_wicket";
        public static string better_economy_rate = "better_economy_rate";
        public static string score_century = "score_century";
        public static string survives_full_inning = "survives_full_inning";
        public static string better_strike_rate = "better_strike_rate";
        public static string assists_wickets = "assists_wickets";
        public static string lower_economy_rate = "lower_economy_rate";
        public static string lower_strike_rate = "lower_strike_rate";
        public static string players_injured = "players_injured";
        public static string didnt_batt = "didnt_batt";
        public static string overview = "overview";
        public static string scorecard = "scorecard";
        public static string performance = "performance";
        public static string highlights = "highlights";
        public static string stadium = "stadium";
    }


}
