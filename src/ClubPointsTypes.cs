/*
 * Shapes of a cup leaderboard. Each participant carries the club's identity, a ClubPoints tally
 * and the date of its last game, and payout rules pair a rank with a reward under a per-cup
 * specification.
 */
using System;
using System.Collections.Generic;
public class CupLeaderboard
{
	public List<Participant> Participants;
	public PayoutSpecificationPerCup PayoutSpecificationPerCup;
}

public class Participant
{
	public Guid ClubId;
	public string ClubName;
	public ClubEmblemData ClubEmblem;
	public ClubPoints ClubPoints;
	public DateTime DateOfLastGame;
}

public class ClubPoints
{
	public int MP;
	public int W;
	public int L;
	public int P;
	public int Run;
	public int DailyWins;
}

public abstract class PayoutSpecification
{
	public List<PayoutRule> PayoutRules = new List<PayoutRule>();
}

public class PayoutSpecificationPerCup : PayoutSpecification
{}

public class PayoutRule
{
	public int Rank;
	public int Reward;
}
