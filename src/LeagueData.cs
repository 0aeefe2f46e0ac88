/*
 * A league ID with its clubs, each marked as human or not.
 */
using System.Collections.Generic;

public class LeagueData {

    public string ID;

    public List<ClubLeagueData> Clubs;

}

public class ClubLeagueData {

    public string ID;

    public string Name;

    public bool IsHuman;

}
