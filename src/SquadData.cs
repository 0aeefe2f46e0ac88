using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SquadData
{
	public Guid ID;
	public Dictionary<Guid, Guid> Tactics;
	public Dictionary<Guid, string> NewTactics;
	public List<PlayerData> Players;
	public List<UnitLineUp> LineUp;
	public List<Guid> Batters;
	public List<Guid> Bolwers;
	public List<Guid> WicketKeepers;
	public int TrainingCount;
	public bool TrainingRewardReadyToClaimed;
	public float TotalCAForLineup;
	public float TotalCAForAllPlayers;
	public float AverageCAForLineup;
	public float AverageCAForAllPlayers;
	public float CAScore;
	public int CAStar;

	public long ManagerFame;
	public long SquadFame;
	
	public DateTime LastUpdatedCondition;
	public TimeSpan NextUpdatedCondition;

	[JsonIgnore]
	public DateTime NextConditionUpdateTimeInUtc
	{
		get
		{
			// The UTC instant when condition next updates: LastUpdatedCondition plus
			// ConditionAddForPeriod hours, e.g. 10:00 plus a period of 4 gives 14:00.
			// NextUpdatedCondition plays no part in this value.
			return LastUpdatedCondition.Add(TimeSpan.FromHours(Singleton<DataManager>.Instance.SquadSettings.ConditionAddForPeriod)).ToUniversalTime();
		}
	}

	[JsonIgnore]
	public TimeSpan TimeUntilNextConditionUpdate
	{
		get
		{
			// Both sides are in UTC before subtracting, so the result is negative once the update
			// time has passed.
			var serverTime = Singleton<DataManager>.Instance.ServerTime.ToUniversalTime();
			return (NextConditionUpdateTimeInUtc - serverTime);
		}
	}

	public SquadData()
	{
	}

	public void SetLastUpdatedConditionToServerTime()
	{
		LastUpdatedCondition = Singleton<DataManager>.Instance.ServerTime;
	}
	

	public void DebugLogTime()
	{
		Debug.Log($"SquadData: LastUpdatedCondition is {LastUpdatedCondition}.\n NextUpdatedCondition is {NextUpdatedCondition}.\n NextConditionUpdateTimeInUtc is {NextConditionUpdateTimeInUtc}.\n ServerTime is {Singleton<DataManager>.Instance.ServerTime}.\n TimeUntilNextConditionUpdate is {TimeUntilNextConditionUpdate}");
	}

	public float AverageCondition
	{
		get
		{
			float total = 0;
			foreach (var playerData in Players)
			{
				total += playerData.ConditionInt;
			}

			// Integer condition values are summed as float, so the average keeps its fraction.
			// With an empty Players list this is 0/0 and gives NaN rather than throwing.
			return total / Players.Count;
		}
	}

	public Guid CurrentWicketKeeper
	{
		get
		{
			var dataManager = Singleton<DataManager>.Instance;
			// Returns the first player whose current lineup position is a keeper position, or
			// Guid.Empty if there is none. Players with no position are skipped.
			foreach (var player in Players)
			{
				string posiiton = player.CurrentLineupPosition;
				if (string.IsNullOrEmpty(posiiton))
					continue;
				if (dataManager.GetPositionDataByName(posiiton).IsWicketKeeper())
				{
					return player.ID;
				}
			}

			return default(Guid);
		}
	}

	public bool IsFull
	{
		// Uses >=, so a squad above the configured maximum still counts as full.
		get { return Players.Count >= Singleton<DataManager>.Instance.GameSettings.MaxPlayerInSquad; }
	}

	public PlayerData GetPlayerData(Guid playerID)
	{
		foreach (PlayerData playerData in Players)
		{
			if (playerData.ID == playerID)
			{
				return playerData;
			}
		}
		return null;
	}

	public bool IsInSquad(Guid playerID)
	{
		return GetPlayerData(playerID) != null;
	}

	public UnitLineUp GetLineUp(Guid playerID)
	{
		foreach (var unitLineUp in LineUp)
		{
			if (unitLineUp.PlayerID == playerID)
				return unitLineUp;
		}
		return null;
	}

	public IEnumerable<PlayerData> LineUpPlayers()
	{
		foreach (var unitLineUp in LineUp)
		{
			// Reserve and substitute roles are skipped, so only players on the field are yielded.
			if(IsReserveOrSubstitute(unitLineUp.Role)) continue;

			yield return GetPlayerFromLineUp(unitLineUp);
		}
	}

	public PlayerData GetPlayerFromLineUp(UnitLineUp toGet)
	{
		// Finds the first entry matching role and both position names, not the player ID. Two
		// entries that match on all three would both resolve to the same player.
		var findLineUp = LineUp.Find(lineUp => lineUp.Role == toGet.Role && lineUp.PowerPlayLineUp == toGet.PowerPlayLineUp && lineUp.RegularLineUp == toGet.RegularLineUp);
		var playerId = findLineUp.PlayerID;
		return GetPlayerData(playerId);
	}

	public static bool IsReserve(SquadRole role)
	{
		switch (role)
		{
			case SquadRole.Reserve1:
			case SquadRole.Reserve2:
			case SquadRole.Reserve3:
			case SquadRole.Reserve4:
			case SquadRole.Reserve5:
			case SquadRole.Reserve6:
			case SquadRole.Reserve7:
			case SquadRole.Reserve8:
			case SquadRole.Reserve9:
			case SquadRole.Reserve10:
				return true;
			default:
				return false;
		}
	}

	public static bool IsSubstitute(SquadRole role)
	{
		switch (role)
		{
			case SquadRole.Substitute1:
			case SquadRole.Substitute2:
			case SquadRole.Substitute3:
			case SquadRole.Substitute4:
				return true;
			default:
				return false;
		}
	}

	public static bool IsReserveOrSubstitute(SquadRole role)
	{
		return IsSubstitute(role) || IsReserve(role);
	}
	public string GetLineUpPosition(Guid playerID, bool powerplay)
	{
		var lineup = GetLineUp(playerID);

		// Throws if the player has no lineup entry, because GetLineUp returns null in that case.
		return powerplay ? lineup.PowerPlayLineUp : lineup.RegularLineUp;
	}

	public void SetLineupPosition(Guid playerID, string newPosition, bool powerplay)
	{
		var lineup = GetLineUp(playerID);

		if (powerplay)
		{
			lineup.PowerPlayLineUp = newPosition;
		}
		else
		{
			lineup.RegularLineUp = newPosition;
		}
	}
	public int OutFieldersCount(bool powerplay)
	{
		int outFieldersCount = 0;
		foreach (var unitLineUp in LineUp)
		{
			string pos = powerplay ? unitLineUp.PowerPlayLineUp : unitLineUp.RegularLineUp;
			if (string.IsNullOrEmpty(pos))
				continue;
			// Only positions that are set are looked up, so empty slots never reach
			// GetPositionDataByName.
			if(Singleton<DataManager>.Instance.GetPositionDataByName(pos).IsOutField())
			{
				outFieldersCount++;
			}
		}
		return outFieldersCount;
	}
	public bool TryToFindPlayerUsingShirtNumber(int shirtNumber, out PlayerData playerData)
	{
		for (int i = 0; i < Players.Count; i++)
		{
			// Returns the first player with a matching shirt number. Duplicate numbers are never
			// reported.
			playerData = Players[i];
			if (playerData.ShirtNumber == shirtNumber)
				return true;
		}

		playerData = null;
		return false;
	}

	public bool TryToFindPlayerUsingID(Guid guid, out PlayerData playerData)
	{
		for (int i = 0; i < Players.Count; i++)
		{
			playerData = Players[i];
			if (playerData.ID == guid)
				return true;
		}

		playerData = null;
		return false;
	}

	public void SwapLineupPosition(PlayerData playerA, PlayerData playerB)
	{
		UnitLineUp lineupA = GetLineUp(playerA.ID);
		UnitLineUp lineupB = GetLineUp(playerB.ID);

		// A player with no current position gets the default PositionData, which is only used in
		// the bowler and keeper checks below.
		var positionA = string.IsNullOrEmpty(playerA.CurrentLineupPosition) ? default(DataManager.PositionData) : Singleton<DataManager>.Instance.GetPositionDataByName(playerA.CurrentLineupPosition);
		var positionB = string.IsNullOrEmpty(playerB.CurrentLineupPosition) ? default(DataManager.PositionData) : Singleton<DataManager>.Instance.GetPositionDataByName(playerB.CurrentLineupPosition);
		
		// Only the current positions are exchanged when both players hold regular and powerplay
		// slots and neither is a bowler or keeper. Otherwise both lineup slots are exchanged
		// together.
		if (!string.IsNullOrEmpty(lineupA.PowerPlayLineUp) && !string.IsNullOrEmpty(lineupA.RegularLineUp)
		    && !string.IsNullOrEmpty(lineupB.PowerPlayLineUp) && !string.IsNullOrEmpty(lineupB.RegularLineUp)
			&& !positionA.IsBowler() && !positionB.IsBowler() && !positionA.IsWicketKeeper() && !positionB.IsWicketKeeper())
		{
			// If swap won't raise regular-power play position missing
			// Then just swap playerdata position
			var tmp_1 = playerA.CurrentLineupPosition;
			playerA.CurrentLineupPosition = playerB.CurrentLineupPosition;
			playerB.CurrentLineupPosition = tmp_1;
		}
		else
		{
			// System might get reserved data missing
			// Just swap completely
			var regularA = lineupA.RegularLineUp;
			var powerPlayA = lineupA.PowerPlayLineUp;
			
			lineupA.RegularLineUp = lineupB.RegularLineUp;
			lineupA.PowerPlayLineUp = lineupB.PowerPlayLineUp;
			

			lineupB.RegularLineUp = regularA;
			lineupB.PowerPlayLineUp = powerPlayA;
		}

	}
	public	void	UpdatePlayerData(PlayerData newPlayerData)
	{
		// This edits the player list held by UserManager, not this instance's Players, unless the
		// two are the same object.
		var squadPlayers = Singleton<UserManager>.Instance.SquadData.Players;
		for(int i = 0; i < squadPlayers.Count; ++i)
		{
			if(squadPlayers[i].ID != newPlayerData.ID)
				continue;
	
			squadPlayers[i] = newPlayerData;
			break;
		}
	}

	public static T Clone<T>(T source)
	{
		// A deep copy made by a JSON round trip. Only members that Newtonsoft serializes survive,
		// so JsonIgnore properties are recomputed on the copy.
		string json = JsonConvert.SerializeObject(source);
		return JsonConvert.DeserializeObject<T>(json);
	}

}


[Serializable]
public class UnitLineUp
{
	public Guid PlayerID;
	public SquadRole Role;
	public string RegularLineUp;
	public string PowerPlayLineUp;
}



//	Manager for when the player is playing with the squad manipulation.
public class SquadManager
{
	private static bool				isDataChanged								= false;
	private static	SquadData	manipulateSquadData					= null;
	
	public static SquadData	SquadData
	{
		get { return Singleton<UserManager>.Instance.SquadData; }
		set { Singleton<UserManager>.Instance.SquadData = value; }
	}

	public static SquadData	ManipulateSquadData
	{
		get
		{
			// The working copy is cloned lazily on first access and reused until it is reset.
			// Every edit below goes to this copy, never to the saved squad.
			if( manipulateSquadData != null )
				return manipulateSquadData;
			
			manipulateSquadData = global::SquadData.Clone(SquadData);
			return manipulateSquadData;
		}
	}
	
	public static bool	IsDataChanged { get { return isDataChanged; } }
	
	public static void	UpdateSquadData()
	{
		// ReverseChange clones again when the squad panel exists. This line keeps the working copy
		// fresh even when it does not.
		manipulateSquadData = global::SquadData.Clone(SquadData);
		ReverseChange();
	}

	public static void ApplyChange()
	{
		// The working copy becomes the saved squad. UserManager's setter then calls UpdateSquadData,
		// which clones a fresh working copy, so later edits don't reach the saved data.
		// The Squad layout saves its line-up and sub-squad into the live squad, which takes the copy's tactics and stays.
		if (Squad.Instance != null) { Squad.ApplyChanges(); SquadData.NewTactics = ManipulateSquadData.NewTactics; manipulateSquadData = SquadData; }
		SquadData				= ManipulateSquadData;
		isDataChanged		= false;
		MainMenuButton.StayOnPage = null;
	}
	
	public static	void	ReverseChange()
	{
		//	No instance - happen when destroying squad panel
		if (SquadContent.inst == null && Squad.Instance == null) return;

		// The working copy is rebuilt before the panel repopulates, so the UI redraws from the
		// saved state.
		manipulateSquadData		= global::SquadData.Clone(SquadData);

		// Apply the tactic selection in squad data
		if (TacticPage.Instance != null)
		{
			TacticPage.Instance.ReverseTacticSetting();
		}
		
		//	Just Call populate for the squad to reset it back to its "original" state (the Squad layout reverts its own)
		if (SquadContent.inst != null) SquadContent.inst.PopulateData(); else Squad.RevertChanges();
		
		isDataChanged						= false;
		MainMenuButton.StayOnPage = null;
	}
	
	public	static void	UpdatePlayerData(PlayerData newPlayerData)
	{
		// This reads the field directly. It throws if the working copy has not yet been created
		// through ManipulateSquadData.
		for(int i = 0; i < manipulateSquadData.Players.Count; i++)
		{
			if(manipulateSquadData.Players[i].ID == newPlayerData.ID)
			{
				manipulateSquadData.Players[i] = newPlayerData;
				break;
			}
		}
	}
	
	//	Called from squad modification actions to show the save panel once
	public static void	CheckOpenSavePanel()
	{
		// Only the first change in an edit session opens the save panel. Later calls do nothing
		// until the flag is cleared by apply or reverse.
		if( isDataChanged == false )
		{
			isDataChanged					= true;
			MainMenuButton.StayOnPage = "squad";
			SaveSquadPanel.ShowPanel();
		}
	}

	//	Handles when swap player from regular field to regular field
	public static void	SwapRegularFieldPosition(bool isPowerPlay, Guid playerA, Guid playerB)
	{
		//	Find the 2 line up data from the player selected
		UnitLineUp	lineUpA	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerA);
		UnitLineUp	lineUpB	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerB);

		//	Check whether either player is a keeper or bowler
		bool aIsKeeper				= ManipulateSquadData.WicketKeepers.Contains(playerA);
		bool bIsKeeper				= ManipulateSquadData.WicketKeepers.Contains(playerB);
		bool aIsBowler				= ManipulateSquadData.Bolwers.Contains(playerA);
		bool bIsBowler				= ManipulateSquadData.Bolwers.Contains(playerB);
		bool aIsFirstBowler		= CheckFirstBowler(playerA);
		bool bisFirstBowler		= CheckFirstBowler(playerB);
		
		string tempPositionSwapping	= null;
		// A keeper or opening bowler has both the powerplay and regular slots exchanged, so their
		// position is the same in both phases.
		if( aIsKeeper || bIsKeeper || aIsFirstBowler || bisFirstBowler )
		{
			//	Keeper have to swap all position (powerplay and non-power play position)
			tempPositionSwapping		= lineUpA.PowerPlayLineUp;
			lineUpA.PowerPlayLineUp = lineUpB.PowerPlayLineUp;
			lineUpB.PowerPlayLineUp = tempPositionSwapping;
			
			tempPositionSwapping		= lineUpA.RegularLineUp;
			lineUpA.RegularLineUp		= lineUpB.RegularLineUp;
			lineUpB.RegularLineUp		= tempPositionSwapping;
		}
		else
		{
			//	Just swap the appropriate power play or non power play position
			tempPositionSwapping		= isPowerPlay ? lineUpA.PowerPlayLineUp :  lineUpA.RegularLineUp;
			if( isPowerPlay )
			{
				lineUpA.PowerPlayLineUp	= lineUpB.PowerPlayLineUp;
				lineUpB.PowerPlayLineUp	= tempPositionSwapping;
			}
			else
			{
				lineUpA.RegularLineUp	= lineUpB.RegularLineUp;
				lineUpB.RegularLineUp	= tempPositionSwapping;
			}
		}

		//	Check wicket keeper update
		if( aIsKeeper || bIsKeeper )
		{
			UpdateWicketKeeperList(playerA, playerB);
		}

		//	Check Bowler update
		if( (aIsFirstBowler && !bisFirstBowler) || (!aIsFirstBowler && bisFirstBowler) )
		{
			UpdateBowlerList(playerA, playerB);
		}
		// A non-opening bowler swapped with the keeper also has the bowler list updated.
		if( (aIsBowler && !aIsFirstBowler && bIsKeeper) || (bIsBowler && !bisFirstBowler && aIsKeeper) )
		{
			UpdateBowlerList(playerA, playerB);
		}

		//	OH save these attention seeking please
		CheckOpenSavePanel();	
	}
	
	//	Same function as above, handling swap regular-bench or bench-bench swap
	public static void	SwapFieldAndSubsPosition(Guid playerA, Guid playerB)
	{
		//	Find the 2 line up data from the player selected
		UnitLineUp	lineUpA	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerA);
		UnitLineUp	lineUpB	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerB);
		
		//	Just replace the whole position
		Guid		tmp				= lineUpA.PlayerID;
		// Only the player IDs move. Role and positions stay with their slot, so a bench player
		// takes over the field position.
		lineUpA.PlayerID		= lineUpB.PlayerID;
		lineUpB.PlayerID		= tmp;
		
		
		//	Swapping field/bench position, must check the list too
		UpdateWicketKeeperList(playerA, playerB);
		UpdateBowlerList(playerA, playerB);
		UpdateBatsmanList(playerA, playerB);
		
		//	OH save these attention seeking please
		CheckOpenSavePanel();	
	}
	
	//	Same logic as swap, but only handle the move case from open field to open field
	public static void	MoveRegularFieldPosition(bool isPowerPlay, Guid playerA, string newPos)
	{
		//	Find the 2 line up data from the player selected
		UnitLineUp	lineUpA	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerA);
		
		//	Replace the position 
		if( isPowerPlay )
			lineUpA.PowerPlayLineUp		= newPos;
		else
			lineUpA.RegularLineUp		= newPos;
		
		//	OH save these attention seeking please
		CheckOpenSavePanel();
	}

	public static void SwapBattingOrder(Guid playerA, Guid playerB)
	{
		// Throws if either player is not in Batters, since FindIndex returns -1.
		int indexA = ManipulateSquadData.Batters.FindIndex(item => item == playerA);
		int indexB = ManipulateSquadData.Batters.FindIndex(item => item == playerB);

		ManipulateSquadData.Batters[indexA] = playerB;
		ManipulateSquadData.Batters[indexB] = playerA;
		
		//	OH save these attention seeking please
		CheckOpenSavePanel();
	}


	private static	bool	CheckFirstBowler(Guid playerId)
	{
		// Throws if Bolwers is empty.
		return (ManipulateSquadData.Bolwers[0] == playerId);
	}
	
	private static	void	SwapFirstBowlerInLineUp(Guid playerA, Guid playerB)
	{
		//	Find the 2 line up data from the player selected that match in lineup, and swap lineup position
		UnitLineUp	lineUpA	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerA);
		UnitLineUp	lineUpB	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerB);

		//	Replace lineup guid
		Guid		tempGuid		= lineUpA.PlayerID;
		lineUpA.PlayerID	= lineUpB.PlayerID;
		lineUpB.PlayerID	= tempGuid;
	}

	static
	public	void	SwapBowlerOrder(Guid playerA, Guid playerB)
	{
		// Exchanging the opening bowler moves the player IDs between lineup slots, so the field
		// must be repopulated.
		if( CheckFirstBowler(playerA) || CheckFirstBowler(playerB) )
		{
			//	If the first bowler is being swaped, then we need to change ALL line up
			SwapFirstBowlerInLineUp(playerA, playerB);
			
			//	Now force the squad content to rearrange it's field position
			SquadContent.inst.PopulateFieldData();
		}
		
		UpdateBowlerList(playerA, playerB);
		
		//	OH save these attention seeking please
		CheckOpenSavePanel();
	}

	public	static	void	AssignBowlerOrder(Guid playerA, Guid playerB)
	{
		// Assigning a player to their own slot would change nothing, so it returns early.
		if( playerA == playerB )
			return;
			
		int bowlerIndexA			= ManipulateSquadData.Bolwers.FindIndex(item => item == playerA);
		int bowlerIndexB		= ManipulateSquadData.Bolwers.FindIndex(item => item == playerB);
		
		// If playerA already bowls, the two players exchange order. If not, playerA replaces
		// playerB in the list. playerB must be in the list either way, or the index is -1.
		if (bowlerIndexA >= 0)
		{
			//	playerA is already bowler, just swap their bowling order
			ManipulateSquadData.Bolwers[bowlerIndexA]		= playerB;
			ManipulateSquadData.Bolwers[bowlerIndexB]	= playerA;	
		}
		else
		{
			ManipulateSquadData.Bolwers[bowlerIndexB] = playerA;
		}
		
		SquadContent.inst.PopulateBowlersTable();
		
		//	OH save these attention seeking please
		CheckOpenSavePanel();	
	}

	private static void UpdateWicketKeeperList(Guid playerA, Guid playerB)
	{
		bool aIsKeeper = ManipulateSquadData.WicketKeepers.Contains(playerA);
		bool bIsKeeper = ManipulateSquadData.WicketKeepers.Contains(playerB);
		
		//	Wicket keeper is simple, you only have one
		if (aIsKeeper)
		{
			// Only index 0 is written, so a keeper list is assumed to hold one entry.
			ManipulateSquadData.WicketKeepers[0] = playerB;
		}
		else if (bIsKeeper)
		{
			ManipulateSquadData.WicketKeepers[0] = playerA;
		}
	}
	
	private static void UpdateBowlerList(Guid playerA, Guid playerB)
	{
		bool aIsBowler = ManipulateSquadData.Bolwers.Contains(playerA);
		bool bIsBowler = ManipulateSquadData.Bolwers.Contains(playerB);
		
		if (!aIsBowler && !bIsBowler)
			return;
		
		if (aIsBowler && bIsBowler)
		{
			//	Swap the guid in bowler list
			int posA = ManipulateSquadData.Bolwers.IndexOf(playerA);
			int posB = ManipulateSquadData.Bolwers.IndexOf(playerB);
			ManipulateSquadData.Bolwers[posA] = playerB;
			ManipulateSquadData.Bolwers[posB] = playerA;
		}
		else
		{
			//	Replace the position of the bowler from current to the new guy
			Guid oldBowler = Guid.Empty;
			Guid newBowler = Guid.Empty;
			if (aIsBowler)
			{
				oldBowler = playerA;
				newBowler = playerB;
			}
			else if (bIsBowler)
			{
				oldBowler = playerB;
				newBowler = playerA;
			}

			// At this point exactly one player is a bowler, so this check always passes. The
			// outsider takes the bowler's index.
			if (oldBowler != Guid.Empty)
			{
				int bowlerPos = ManipulateSquadData.Bolwers.IndexOf(oldBowler);
				ManipulateSquadData.Bolwers[bowlerPos] = newBowler;
			}
		}
		
		//	We need to re-display table
		SquadContent.inst.PopulateBowlersTable();
		
	}
	
	private static void UpdateBatsmanList(Guid playerA, Guid playerB)
	{
		bool aIsBatsman = ManipulateSquadData.Batters.Contains(playerA);
		bool bIsBatsman = ManipulateSquadData.Batters.Contains(playerB);
		
		if (!aIsBatsman && !bIsBatsman)
			return;
		
		//	Replace the position of the batsman from current to the new guy
		Guid oldBatsman = Guid.Empty;
		Guid newBatsman = Guid.Empty;
		if (aIsBatsman)
		{
			oldBatsman = playerA;
			newBatsman = playerB;
		}
		else if (bIsBatsman)
		{
			oldBatsman = playerB;
			newBatsman = playerA;
		}
		
		if (oldBatsman != Guid.Empty)
		{
			int batsmanPos = ManipulateSquadData.Batters.IndexOf(oldBatsman);
			ManipulateSquadData.Batters[batsmanPos] = newBatsman;
		}
		
		//	We need to re-display table
		SquadContent.inst.PopulateBatsmenTable();		
		
	}

	public static void SwapPlayerRole(Guid playerA, Guid playerB)
	{
		UnitLineUp	lineUpA	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerA);
		UnitLineUp	lineUpB	= ManipulateSquadData.LineUp.Find(item => item.PlayerID == playerB);
		
		SquadRole role = lineUpA.Role;
		lineUpA.Role = lineUpB.Role;
		lineUpB.Role = role;

		int lineupAIndex = ManipulateSquadData.LineUp.IndexOf(lineUpA);
		int lineupBIndex = ManipulateSquadData.LineUp.IndexOf(lineUpB);

		// The entries are removed and reinserted at each other's index, so list order follows the
		// exchanged roles.
		ManipulateSquadData.LineUp.RemoveAt(lineupAIndex);
		ManipulateSquadData.LineUp.Insert(lineupAIndex, lineUpB);

		ManipulateSquadData.LineUp.RemoveAt(lineupBIndex);
		ManipulateSquadData.LineUp.Insert(lineupBIndex, lineUpA);
		//	OH save these attention seeking please
		CheckOpenSavePanel();
	}

	public static void ChangeTactic(Guid tacticID, string option)
	{
		// Adds the choice or overwrites an existing one for the tactic.
		if (ManipulateSquadData.NewTactics.ContainsKey(tacticID))
		{
			ManipulateSquadData.NewTactics[tacticID] = option;
		}
		else
		{
			ManipulateSquadData.NewTactics.Add(tacticID, option);
		}
		
		//	OH save these attention seeking please
		CheckOpenSavePanel();
	}

	public	static	Dictionary<string, List<Guid>>	GetCurrentSubSquadSetting()
	{
		// These are the live lists of the working copy, not copies. Changes made through the
		// dictionary edit the working squad.
		return new Dictionary<string, List<Guid>>
		{
			{ "BattingList", ManipulateSquadData.Batters },
			{ "BowlerList", ManipulateSquadData.Bolwers },
			{ "WicketKeeperList", ManipulateSquadData.WicketKeepers }
		}; 
	}
	
	public	static	void	DebugLineUp()
	{
		SquadData squadData = ManipulateSquadData;
		var players = squadData.Players;
		
		string rtn = string.Empty;
		//	Lineups
		for (int i = 0; i < squadData.LineUp.Count; i++)
		{
			var unit = squadData.LineUp[i];
			// Throws on an ID that has no player, because Find returns null.
			var player = players.Find(item => item.ID == unit.PlayerID);
			rtn += "[" + i + "]: " + player.ShirtNumber + ", " + unit.Role + ", " + unit.RegularLineUp + ", " + unit.PowerPlayLineUp + "\n";
		}
		
		//	Batters
		rtn += "Batters: ";
		for (int i = 0; i < squadData.Batters.Count; i++)
		{
			var batter = players.Find(item => item.ID == squadData.Batters[i]);
			rtn += batter.ShirtNumber + ", ";
		}
		rtn += "\n";
		
		//	Bowlers
		rtn += "Bolwers: ";
		for (int i = 0; i < squadData.Bolwers.Count; i++)
		{
			var bolwer = players.Find(item => item.ID == squadData.Bolwers[i]);
			rtn += bolwer.ShirtNumber + ", ";
		}
		rtn += "\n";

		//	KeepKeeper
		rtn += "WicketKeepers: ";
		for (int i = 0; i < squadData.WicketKeepers.Count; i++)
		{
			var keeper = players.Find(item => item.ID == squadData.WicketKeepers[i]);
			rtn += keeper.ShirtNumber + ", ";
		}
		rtn += "\n";
		
		Debug.Log(rtn);
	}
}

public class NewTacticData
{
	public Guid id;
	public string Name;
	public Dictionary<string, NewSquadTacticChoice> Choice;
}

public class NewSquadTacticChoice
{
	public Dictionary<string, double> Boost;
}

public class TrainingBonusLevelData
{
	public int Level;
	public int Bonus;
	public float RequireXP;
	public float PercentXP;
}
