using System;

/// <summary>
/// Object used for handling result of each match simulated, all the earning and loose will be coded here, potentially make changes as 
/// and when required
/// </summary>
[Serializable]
public class MatchReward
{
	public Guid ID;
	public Guid ClubID;
	public decimal Money;
	public int HealthPack;
	public int RestPack;
	public int MoralePack;

	public int TokenForWinMatch;
	public int TokenForHomeTeam;
	public int TokenForPlayedMatch;
	/// <summary>
	/// Sum of the three token parts, recomputed on every read.
	/// </summary>
	public int Tokens
	{
		get
		{
			return (TokenForHomeTeam + TokenForPlayedMatch + TokenForWinMatch);
		}
	}
	public int Fans;

	public bool IsDataValid()
	{
		// An empty ID or ClubID marks the reward as invalid.
		if (ID == Guid.Empty || ClubID == Guid.Empty)
			return false;

		return true;
	}
}
