/*
 * Plain data holders for the club cup screens: a lobby summary of the leader's and the player's
 * place, points and prize, per-day win rewards, feed entries, and cup rewards still waiting to be
 * claimed.
 */
using System;

public class CupLobbyData
{
	public Guid id;
	public string Name;
	public int LeaderPlace;
	public int LeaderPoints;
	public int LeaderPrize;
	public int MyPlace;
	public int MyPoints;
	public int MyPrize;
	public DateTime StartTime;
	public DateTime EndTime;
	public int TotalDailyWins;
	public bool isOpenClub = true;  
}

[Serializable]
public class DailyCupReward
{
	public Guid id;
	public CupRewardType RewardType;
	public DateTime ValidDate;
	public int CurrentWin;
	public int WinsNeeded;
	public int Tokens;
	public int EnergyCards;
	public int MoraleCards;
	public int HealthCards;
	public int Cash;
}

public class CupFeedEntry
{
	public DateTime DateTime;
	public Guid ClubID;
	public ClubEmblemData ClubEmblem;
	public string ClubName;
	public int DailyWinCount;
	/// <summary>
	/// Created up front so a newly built feed entry already has a reward object to read before one
	/// is assigned.
	/// </summary>
	public DailyCupReward DailyCupReward = new DailyCupReward();
}

[Serializable]
public class UnclaimedCupReward
{
    public Guid RewardId;
    public DateTime AddedTime;
    public DateTime ClaimTime;
    public string CupName;
    public int Place;
    public int Cash;
    public int Tokens;
    public int EnergyCards;
    public int HealthCards;
    public int MoraleCards;
}
