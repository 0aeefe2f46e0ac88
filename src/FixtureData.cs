/*
 * Three separate MatchData fixture lists; a default instance holds null lists, not empty ones.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct FixtureData
{
    public List<MatchData> MyFixture;

    public List<MatchData> FriendFixture;

    public List<MatchData> LeagueFixture;
}
