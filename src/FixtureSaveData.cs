/*
 * Serializable store for one user's fixtures in three match lists plus a league competition ID.
 * The constructor reads the user ID from UserManager, which must already hold user data; Clear
 * empties the lists and resets the league ID but keeps the user ID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FixtureSaveData {
	public Guid userID;
	public Guid leagueCompetitiveID;
	public List<MatchData> myFixture;
	public List<MatchData> friendFixture;
	public List<MatchData> leagueFixture;

	public FixtureSaveData() {
		userID = UserManager.Instance.UserData.ID;
		leagueCompetitiveID = Guid.Empty;
		myFixture = new List<MatchData>();
		friendFixture = new List<MatchData>();
		leagueFixture = new List<MatchData>();
	}

	public bool IsEmpty
	{
		get
		{
			if (myFixture.Count > 0 || friendFixture.Count > 0 || leagueFixture.Count > 0) {
				return false;
			}

			return true;
		}
	}

	public void Clear()
	{
		leagueCompetitiveID = Guid.Empty;
		myFixture.Clear();
		friendFixture.Clear();
		leagueFixture.Clear();
	}
}
