/*
 * Holds one scheduled match and the identity of the clubs in it. The match timing properties
 * combine the stored kickoff Time with the live-match minutes in DataManager and compare them
 * against DataManager's server clock, so every time check uses the same reference. The result
 * properties derive the winner and the margin text from the two scores and the side that batted
 * first.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public struct MatchData {
    
    public CompetitiveType LeagueType;
    
    [JsonProperty("MatchID")]
    public Guid ID;

    public ClubInfoData HomeClub;
    public ClubInfoData AwayClub;

    public Guid FirstBatsTeam;

    public bool MatchDone;

    public int SeasonDay;

    public DateTime Time;

    /// <summary>
    /// Private write-only property that Newtonsoft.Json fills from "UTCTime". The setter converts
    /// the value to UTC before storing it in Time.
    /// </summary>
    [JsonProperty("UTCTime")]
    DateTime SetTime { set { Time = value.ToUniversalTime(); } }

    public int HomeScore;

    public int AwayScore;

    /// <summary>
    /// Example: Time 18:00 and DisableRequestBeforeMatchStartInMinute 10 give 17:50. The TimeSpan
    /// arguments are days, hours, minutes, seconds.
    /// </summary>
    public DateTime LockedTime => Time.Subtract(new TimeSpan(0, 0, Singleton<DataManager>.Instance.LiveMatchSettings.DisableRequestBeforeMatchStartInMinute, 0));

    public DateTime EndTime => Time.AddMinutes(Singleton<DataManager>.Instance.LiveMatchSettings.MatchDurationInMinute);

    public TimeSpan TimeUntilMatch => Time - CurrentTime;

    public TimeSpan RemainingLiveTime => EndTime - CurrentTime;

    public bool IsLive => CurrentTime >= Time && CurrentTime <= EndTime;

    public bool MatchLocked => CurrentTime >= LockedTime;

    public bool MatchEnded => CurrentTime >= EndTime;

    public static DateTime CurrentTime => Singleton<DataManager>.Instance.ServerTime.ToUniversalTime();

    public bool HomeBatFirst => HomeClub.ID == FirstBatsTeam;

    /// <summary>
    /// Equal scores count as an away win, so WinningTeam is AwayClub and WonBy is 0.
    /// </summary>
    public bool IsHomeWon => HomeScore > AwayScore;

    public ClubInfoData WinningTeam => IsHomeWon ? HomeClub : AwayClub;

    public int WonBy => IsHomeWon ? (HomeScore - AwayScore) : (AwayScore - HomeScore);

    public string WonByText {
        get {
            // When the winner is also the side that batted first, the runs key is used; otherwise
            // the wickets key is used. Example: home bats first and scores 150 to 140, giving the
            // runs text with margin 10.
            string text = HomeBatFirst == IsHomeWon ? LocalizationKeys.Match.won_by_runs : LocalizationKeys.Match.won_by_wickets;
            return string.Format(Singleton<LocalizationManager>.Instance.GetText(text), WinningTeam.Name, WonBy);
        }
    }

}

[Serializable]
public struct ClubInfoData {

    [JsonProperty("ClubID")]
    public Guid ID;

    public string Name;

    public ClubEmblemData EmblemData;

    public bool IsSimilarData(ref ClubInfoData toCompare) {
        if (ID != toCompare.ID) return false;
        if (Name != toCompare.Name) return false;
        return EmblemData.IsSimilarData(toCompare.EmblemData);
    }

}
