/*
 * Serializable bundle of a team's user, club, squad, per-player match ratings and training
 * bonuses, with a completeness check.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct TeamData
{
	public UserData User;
	public ClubData Club;
	public SquadData Squad;
	public Dictionary<Guid, float> MatchRating;
	public Dictionary<string, int> TrainBonus;

	public bool IsDataValid()
	{
		// MatchRating must also be non-empty, while an empty TrainBonus still passes.
		if (User == null || Club == null || Squad == null || MatchRating == null || MatchRating.Count == 0 || TrainBonus == null)
			return false;

		return true;
	}
}
