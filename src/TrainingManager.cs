/*
 * Keeps the client-side state for squad training and recovery items: the players, drills and
 * per-player rest packs chosen in the UI, plus the results of the last training session. Pure
 * helpers turn condition and morale into pack counts. Action methods such as Train, UseRestPacks,
 * UseMoralePacks and UseHealthPacks first check the user's pack stock, then ask MatchDataManager
 * whether the squad may change, then call NetworkController. They write the returned squad, player
 * data and item counts back into UserManager. IsBusy is raised for each request and lowered in its
 * callback, and Train chains GetTrainingBonus so the before and after bonus tables are filled
 * first.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TrainingManager : Singleton<TrainingManager>
{
    /// <summary>
    /// Set in the Unity inspector; InitQuickTrain parses each program's Items strings once into
    /// QuickTrainData.
    /// </summary>
    public TrainingManager.QuickTrainProgram[] QuickTrainPrograms;

    /// <summary>
    /// Maps a quick-train program name to its alternative drill sequences, each an ordered list of
    /// intensities. It is built in Start, so a lookup before Start has run finds it null.
    /// </summary>
    private Dictionary<string, List<List<TrainingDrillCardContent.Intensity>>> QuickTrainData;

    private void Start()
    {
        // Starts empty so TrainingBonusGains is not null before the first successful Train
        // replaces it.
        TrainingBonusGains = new Dictionary<string, TrainingBonusLevelData>();
        InitQuickTrain();
    }

    public int GetCurrentRestPacks { get; private set; }
    /// <summary>
    /// Raised before each server request and lowered in that request's callback or on an early-exit
    /// branch.
    /// </summary>
    public bool IsBusy { get; private set; }
    /// <summary>
    /// Holds the last answer from CanModifySquadData, and is also cleared when a training request
    /// fails or returns no training result.
    /// </summary>
    public bool TrainingAvailable { get; private set; }
    
    /// <summary>
    /// Whether train or practice button is available.
    /// </summary>
    public bool CanTrain
    {
        get
        {
            // Only checks that both lists are non-empty; condition is checked separately by
            // TooTiredToTrain.
            return selectedPlayers.Count > 0 && selectedDrills.Count > 0;
        }
    }
    
    /// <summary>
    /// Indicates whether one of the selected player doesn't have enough condition to train
    /// </summary>
    public bool TooTiredToTrain
    {
        get
        {
            foreach(PlayerData p in selectedPlayers)
            {
                // The result is zero or negative once condition reaches 30, so any positive value
                // marks a player below the threshold.
                if(RestPackRequiredToTrainFromCondition(p.ConditionInt) > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Condition gained by using a rest pack
    /// </summary>
    public int ConditionIncreasePerRestPack
    {
        get
        {
            // Read from the server-provided item settings on each access, so every pack
            // calculation below follows the current setting.
            return Singleton<DataManager>.Instance.InAppItemSettings.RestPackEffect;
        }
    }

    /// <summary>
    /// Condition needed to train (so a player can contribute to training *effectively*).
    /// </summary>
    public int ConditionNeededToTrain
    {
        get
        {
            // The rest-pack helpers below measure the distance from a player's condition to this
            // value.
            return 30;
        }
    }

    /// <summary>
    /// The optimal morale value to train. Recover above this value wouldn't gain any more performance.
    /// </summary>
    public int TargetMoraleValue
    {
        get
        {
            return 80;
        }
    }

    /// <summary>
    /// How many rest packs needed to speed up rest cycle.
    /// Defined in server side.
    /// </summary>
    public int RestPacksNeededToSpeedUpRest
    {
        get
        {
            return Singleton<DataManager>.Instance.InAppItemSettings.RestPackUsedPerCycle;
        }
    }

    /// <summary>
    /// Stops countdown timer after this value.
    /// </summary>
    public int MaxRestCountdownTimeInSeconds
    {
        get
        {
            return 60 * 60 * 3; //3 hours
        }
    }
    
    /// <summary>
    /// Sums the pack counts staged per player by AddRestPacks; CountTotalRestPacksSelected computes
    /// the same total.
    /// </summary>
    public int SelectedRestPacksCount //total 
    {
        get
        {
            int sum = 0;
            foreach (KeyValuePair<Guid, int> entry in selectedRestPacks)
            {
                sum += entry.Value;
            }
            return sum;
        }
    }

    public int RestPackRequiredToFullyRecoverFromCondition(float condition)
    {
        // Condition is a float, so this is not integer division. Example: condition 45 with 20 per
        // pack gives 55 / 20 = 2.75, rounded up to 3. At condition 100 the result is 0.
        return Mathf.CeilToInt((100 - condition) / ConditionIncreasePerRestPack);
    }

    public int RestPackRequiredToTrainFromCondition(float condition)
    {
        // Same formula against the threshold of 30, and it goes negative above it. Condition 50
        // with 20 per pack gives (30 - 50) / 20 = -1, and condition 12 gives 18 / 20 = 0.9,
        // rounded up to 1. Callers test for a value above zero before using it.
        return Mathf.CeilToInt((ConditionNeededToTrain - condition) / ConditionIncreasePerRestPack);
    }

    /// <summary>
    /// Sums full-recovery counts over every squad player, reserves included.
    /// </summary>
    public int RestPacksNeededToFullyRecoverSquad(SquadData squad)
    {
        int restPacksRequired = 0;
        foreach(PlayerData player in squad.Players)
        {
            restPacksRequired += RestPackRequiredToFullyRecoverFromCondition(player.ConditionInt);
        }
        return restPacksRequired;
    }

    /// <summary>
    /// Calculate number of packs needed to get the players' condition higher than
    /// minimum condition needed to train
    /// </summary>
    /// <param name="players"></param>
    /// <returns></returns>
    public int RestPacksNeededToTrain(List<PlayerData> players)
    {
        int restPacksRequired = 0;
        foreach (PlayerData player in players)
        {
            // This guard keeps the negative results for players above the threshold from
            // cancelling out packs needed by tired players.
            if(player.ConditionInt < ConditionNeededToTrain)
            {
                restPacksRequired += RestPackRequiredToTrainFromCondition(player.ConditionInt);
            }
        }
        return restPacksRequired;
    }

    /// <summary>
    /// Packs needed to get selected players higher than minimum condition needed to train
    /// </summary>
    /// <returns></returns>
    public int RestPacksNeededToTrainSelectedPlayers()
    {
        return RestPacksNeededToTrain(selectedPlayers);
    }
    
    /// <summary>
    /// Calculate number of packs needed to bring morale from current value to target morale value
    /// </summary>
    /// <param name="players"></param>
    /// <returns></returns>
    public int MoralePacksNeededToFullyRecoverPlayers(List<PlayerData> players)
    {
        int moralePacksRequired = 0;
        foreach(PlayerData player in players)
        {
            // Players at or above 80 add nothing; for the others the gap is handed to the item
            // settings. Example: morale 65 passes 15.
            if (player.Morale < TargetMoraleValue)
            {
                moralePacksRequired += Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredMoralePackToRecover((TargetMoraleValue - player.Morale));
            }
        }
        return moralePacksRequired;
    }

    
    public void RemoveTiredPlayers()
    {
        // Drops every selected player whose condition is below 30, leaving only players who can
        // train without rest packs.
        selectedPlayers.RemoveAll(data => RestPackRequiredToTrainFromCondition(data.ConditionInt) > 0);
    }

    public void SelectPlayer(PlayerData player)
    {
        // Adds without a duplicate check, and unlike SelectPlayers, without refreshing references
        // from the squad.
        selectedPlayers.Add(player);
    }

    public void SelectPlayers(List<PlayerData> players)
    {
        selectedPlayers.AddRange(players);
        // Replaces each added reference, and every earlier one, with the instance currently held
        // by the squad data.
        UpdateSelectedPlayers();
    }

    /// <summary>
    /// Reconciles the selection with the current squad. Null entries and players no longer in the
    /// squad are removed, kept entries are swapped for the squad's current instance, and the last
    /// training gains are pruned the same way.
    /// </summary>
    public void RemoveDeletedAndUpdateSquadSelectedPlayers()
    {
        SquadData ownSquad = Singleton<UserManager>.Instance.SquadData;

        if (selectedPlayers == null)
            return;

        // The index only advances when an entry is kept. After RemoveAt, the next element has
        // shifted into slot i, so advancing there would skip it.
        for (int i = 0; i < selectedPlayers.Count;)
        {
            PlayerData data = selectedPlayers[i];

            if(data == null)
            {
                selectedPlayers.RemoveAt(i);
                continue;
            }

            // The lookup is by ID; a non-null result counts as the player still being in the
            // squad.
            PlayerData player = ownSquad.GetPlayerData(data.ID);
            //remove player if no longer playing in squad
            if(player != null)
            {
                selectedPlayers[i] = player;
                i++;
            } else
            {
                selectedPlayers.RemoveAt(i);
                continue;
            }
        }

        RemoveDeletedAndUpdateTrainedPlayerGain();
    }

    private void RemoveDeletedAndUpdateTrainedPlayerGain()
    {
        SquadData ownSquad = Singleton<UserManager>.Instance.SquadData;
        // playerGains refers to the same list as PlayerGains, so removals below shrink the list
        // other code reads.
        List<PlayerResult> playerGains = PlayerGains;

        if (playerGains == null)
            return;

        // Uses the same remove-or-advance pattern as the selection loop.
        for (int i = 0; i < playerGains.Count;)
        {
            PlayerData player = ownSquad.GetPlayerData(playerGains[i].PlayerID);
            //remove player if no longer playing in squad
            if (player != null)
            {
                i++;
            }
            else
            {
                playerGains.RemoveAt(i); continue;
            }
        }
    }

    public void ClearSelectedPlayers()
    {
        selectedPlayers.Clear();
    }

    public int SelectedPlayersCount()
    {
        return selectedPlayers.Count;
    }

    public IEnumerable<PlayerData> SelectedPlayers()
    {
        // Yields lazily over the live list, so changing the selection while a caller is still
        // enumerating makes the List enumerator throw InvalidOperationException.
        foreach (PlayerData player in selectedPlayers) 
            yield return player;
        yield break;
    }

    public bool IsPlayerSelected(Guid playerID)
    {
        foreach (PlayerData p in selectedPlayers)
            if (p.ID == playerID) return true;
        return false;
    }

    public void AddDrill(string drill)
    {
        // Drill names keep selection order and may repeat; Train sends the list as it stands.
        selectedDrills.Add(drill);
    }

    public void SelectDrills(List<string> drills)
    {
        selectedDrills.AddRange(drills);
    }

    public void ClearSelectedDrills()
    {
        selectedDrills.Clear();
    }

    public int SelectedDrillsCount()
    {
        return selectedDrills.Count;
    }

    public IEnumerable<string> SelectedDrills()
    {
        foreach (string drill in selectedDrills)
            yield return drill;
        yield break;
    }

    public void ClearRestPacks()
    {
        selectedRestPacks.Clear();
    }
    
    /// <summary>
    /// Stages packs for one player without spending anything; UseRestPacks sends the staged map
    /// later.
    /// </summary>
    public void AddRestPacks(PlayerData player, int restPacks)
    {
        if(!selectedRestPacks.ContainsKey(player.ID))
        {
            selectedRestPacks.Add(player.ID, 0);
        }
        int currentRestPacks = selectedRestPacks[player.ID];
        // Clamped between zero and the full-recovery count, so repeated adds cannot overshoot.
        // Example: condition 45 with 20 per pack caps at 3, so a current 2 plus 5 stays at 3 and a
        // current 2 minus 4 becomes 0. A zero entry stays in the map.
        currentRestPacks = Mathf.Clamp(currentRestPacks + restPacks, 0, RestPackRequiredToFullyRecoverFromCondition(player.ConditionInt));
        selectedRestPacks[player.ID] = currentRestPacks;
    }
    
    /// <summary>
    /// Runs three steps in a chain: permission check, bonus fetch, then the training request. Each
    /// step starts only inside the previous step's callback.
    /// </summary>
    public void Train()
    {
        IsBusy = true;
        Singleton<MatchDataManager>.Instance.CanModifySquadData(delegate (bool canModify)
        {
            TrainingAvailable = canModify;
            // IsBusy drops between the permission answer and the bonus fetch, which raises it
            // again.
            IsBusy = false;
            if (!canModify)
            {
                ShowCannotModifySquadWarning();
                return;
            }
            // Refreshes TrainingBonusesBefore and TrainingBonusesAfter, so the gains below are
            // measured against values fetched just before this session.
            GetTrainingBonus(delegate
            {
                IsBusy = true;

                List<Guid> playerIDs = new List<Guid>();

                foreach (PlayerData data in selectedPlayers)
                {
                    playerIDs.Add(data.ID);
                }

                // Only player IDs are sent, in selection order, together with the drill names.
                NetworkController.Instance.TrainPlayers(playerIDs, selectedDrills, (bool success, JObject data) =>
                {
                    Debug.Log(data);
                    JToken result = null;
                    // Both the success flag and the trainingResult key are required. Otherwise
                    // nothing is stored and the selection is kept for another attempt.
                    bool keyFound = data != null && data.TryGetValue(NetworkKeys.trainingResult, out result);
                    if (!success || !keyFound)
                    {
                        TrainingAvailable = false;
                        IsBusy = false;

                        return;
                    }

                    // The squad and results are read from the trainingResult object, while the
                    // bonus table further down comes from the top-level response.
                    Singleton<UserManager>.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squad, result);
                    DrillResults = NetworkResponseHelper.GetData<List<DrillResult>>(NetworkKeys.drillResult, result);
                    PlayerGains = NetworkResponseHelper.GetData<List<PlayerResult>>(NetworkKeys.playerResult, result);
                    TrainingExpGained = NetworkResponseHelper.GetData<float>(NetworkKeys.totalExpGained, result);
                    // The selection is cleared only after a successful result has been stored.
                    selectedPlayers.Clear();
                    selectedDrills.Clear();

                    Dictionary<string, TrainingBonusLevelData> newTrainingBonus = NetworkResponseHelper.GetData<Dictionary<string, TrainingBonusLevelData>>(NetworkKeys.trainingBonus, data);
                    // TrainingBonusGains now refers to the same dictionary and entries as
                    // TrainingBonusesAfter, so the loop overwrites each pre-training Bonus with
                    // its difference. In each pass the old value is read before the write.
                    // Example: old 12 and new 15 store a gain of 3. Every key in the new table
                    // must exist in TrainingBonusesAfter, or the lookup throws
                    // KeyNotFoundException.
                    TrainingBonusGains = TrainingBonusesAfter;
                    foreach (var key in newTrainingBonus.Keys)
                    {
                        TrainingBonusLevelData afterTrainingBonusLevelData = newTrainingBonus[key];
                        int bonusGained = afterTrainingBonusLevelData.Bonus - TrainingBonusesAfter[key].Bonus;
                        TrainingBonusGains[key].Bonus = bonusGained;
                    }
                    // Swapping in the new table afterwards leaves TrainingBonusGains holding only
                    // differences and TrainingBonusesAfter holding the fresh values.
                    TrainingBonusesAfter = newTrainingBonus;


                    AchievementManager.Instance.StoreAchievementUpdate(data);

                    IsBusy = false;
                });
            });
            
        });
        
    }

    /// <summary>
    /// Same total as SelectedRestPacksCount, used for the stock check in UseRestPacks.
    /// </summary>
    private int CountTotalRestPacksSelected()
    {
        int total = 0;
        foreach(KeyValuePair<Guid, int> entry in selectedRestPacks)
        {
            total += entry.Value;
        }
        return total;
    }

    public void UseRestPacks()
    {
        // Checks the staged total against the user's stock before any request. On a shortage, the
        // item pack popup opens on the rest pack tab and the staged packs are kept.
        if (CountTotalRestPacksSelected() > Singleton<UserManager>.Instance.UserData.recoveryPacks)
        {
            HandleNotEnoughRestPack();
            return;
        }
        
        IsBusy = true;
        Singleton<MatchDataManager>.Instance.CanModifySquadData(delegate (bool canModify)
        {
            TrainingAvailable = canModify;
            if (!canModify)
            {
                ShowCannotModifySquadWarning();
                IsBusy = false;
                return;
            }

            List<System.Guid> playerIDs = new List<System.Guid>();
            List<int> restPacks = new List<int>();
            // One pass fills both lists, so the i-th ID and the i-th count belong to the same
            // player.
            foreach (KeyValuePair<Guid, int> entry in selectedRestPacks)
            {
                playerIDs.Add(entry.Key);
                restPacks.Add(entry.Value);
            }
            NetworkController.Instance.UseRestPacks(playerIDs, restPacks, (bool success, JObject data) =>
            {
                Debug.Log(data);
                // The whole squad is replaced, so older PlayerData references go stale;
                // UpdateSelectedPlayers below points the selection at the new instances.
                Singleton<UserManager>.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
                Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
      
                AchievementManager.Instance.UpdateAchievements(data);

                UpdateSelectedPlayers();
                // Staging is cleared only once the response has been applied.
                selectedRestPacks.Clear();
                IsBusy = false;
            });
        });
        
    }

    /// <summary>
    /// Wraps one player and one count into the parallel lists that UseMoralePacks expects.
    /// </summary>
    public void UseMoralePack(PlayerData player, int moralePacks)
    {
        List<PlayerData> players = new List<PlayerData>();
        players.Add(player);
        List<int> moralePackList = new List<int>();
        moralePackList.Add(moralePacks);
        UseMoralePacks(players, moralePackList);
    }

    /// <summary>
    /// players and moralePacks are parallel: the i-th count is spent on the i-th player. Their sum
    /// is checked against the user's morale pack stock before anything is sent.
    /// </summary>
    public void UseMoralePacks(List<PlayerData> players, List<int> moralePacks)
    {
        int requiredMoralePacks = 0;
        foreach(int m in moralePacks)
        {
            requiredMoralePacks += m;
        }
        if(requiredMoralePacks > Singleton<UserManager>.Instance.UserData.moralePacks)
        {
            HandleNotEnoughMoralePack();
            return;
        }

        IsBusy = true;
        Singleton<MatchDataManager>.Instance.CanModifySquadData(delegate (bool canModify)
        {
            TrainingAvailable = canModify;
            if (!canModify)
            {
                ShowCannotModifySquadWarning();
                IsBusy = false;
                return;
            }

            List<System.Guid> playerIDs = new List<System.Guid>();
            foreach (PlayerData data in players)
            {
                playerIDs.Add(data.ID);
            }
            NetworkController.Instance.UseMoralePacks(playerIDs, moralePacks, (bool success, JObject data) =>
            {
                Debug.Log(data);
                // Only the returned players are replaced inside the squad data, rather than the
                // whole squad as the rest pack calls do. Selected player references are not
                // refreshed here.
                List<PlayerData> playersUpdated = NetworkResponseHelper.GetData<List<PlayerData>>(NetworkKeys.cricketPlayerList, data);
                foreach (PlayerData player in playersUpdated)
                {
                    UpdatePlayerData(player);
                }
                Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);

                AchievementManager.Instance.UpdateAchievements(data);

                IsBusy = false;
            });
        });

    }

    public void UseHealthPack(PlayerData player, int healthPacks)
    {
        List<PlayerData> players = new List<PlayerData>();
        players.Add(player);
        List<int> healthPackList = new List<int>();
        healthPackList.Add(healthPacks);
        UseHealthPacks(players, healthPackList);
    }

    /// <summary>
    /// Mirrors UseMoralePacks, using health packs and the user's health pack stock.
    /// </summary>
    public void UseHealthPacks(List<PlayerData> players, List<int> healthPacks)
    {
        int requiredHealthPacks = 0;
        foreach (int m in healthPacks)
        {
            requiredHealthPacks += m;
        }
        if (requiredHealthPacks > Singleton<UserManager>.Instance.UserData.healthPacks)
        {
            HandleNotEnoughHealthPack();
            return;
        }

        IsBusy = true;
        Singleton<MatchDataManager>.Instance.CanModifySquadData(delegate (bool canModify)
        {
            TrainingAvailable = canModify;
            if (!canModify)
            {
                ShowCannotModifySquadWarning();
                IsBusy = false;
                return;
            }

            List<System.Guid> playerIDs = new List<System.Guid>();
            foreach (PlayerData data in players)
            {
                playerIDs.Add(data.ID);
            }
            NetworkController.Instance.UseHealthPacks(playerIDs, healthPacks, (bool success, JObject data) =>
            {
                Debug.Log(data);
                List<PlayerData> playersUpdated = NetworkResponseHelper.GetData<List<PlayerData>>(NetworkKeys.cricketPlayerList, data);
                foreach (PlayerData player in playersUpdated)
                {
                    UpdatePlayerData(player);
                }
                Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);

                AchievementManager.Instance.UpdateAchievements(data);

                IsBusy = false;
            });
        });

    }

    /// <summary>
    /// Spends packs for a single player directly, bypassing the staged map; staged packs and the
    /// selection are left untouched.
    /// </summary>
    public void UseRestPack(PlayerData player, int restPacks)
    {
        if (restPacks > Singleton<UserManager>.Instance.UserData.recoveryPacks)
        {
            HandleNotEnoughRestPack();
            return;
        }

        IsBusy = true;
        Singleton<MatchDataManager>.Instance.CanModifySquadData(delegate (bool canModify)
        {
            TrainingAvailable = canModify;
            if (!canModify)
            {
                ShowCannotModifySquadWarning();
                IsBusy = false;
                return;
            }

            List<System.Guid> playerIDs = new List<System.Guid>();
            playerIDs.Add(player.ID);
            List<int> restPackIntArray = new List<int>();
            restPackIntArray.Add(restPacks);
            NetworkController.Instance.UseRestPacks(playerIDs, restPackIntArray, (bool success, JObject data) =>
            {
                Debug.Log(data);
                Singleton<UserManager>.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
                Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
                AchievementManager.Instance.UpdateAchievements(data);
                IsBusy = false;
            });
        });
    }
    

    /// <summary>
    /// Stages the full-recovery count for every squad player, then spends them in one request. If
    /// stock is short, UseRestPacks opens the popup and the staging remains.
    /// </summary>
    public void FullyRestTeam()
    {
        selectedRestPacks.Clear();
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        foreach (PlayerData player in squadData.Players)
        {
            int requiredRestPacks = RestPackRequiredToFullyRecoverFromCondition(player.ConditionInt);
            if(requiredRestPacks > 0)
            {
                AddRestPacks(player, requiredRestPacks);
            }
        }
        UseRestPacks();
    }

    public void FullyRestLineup()
    {
        selectedRestPacks.Clear();
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        foreach (UnitLineUp lineup in squadData.LineUp)
        {
            // Reserves and substitutes are skipped, so only the playing lineup is rested.
            if (SquadData.IsReserveOrSubstitute(lineup.Role))
                continue;

            PlayerData player = squadData.GetPlayerData(lineup.PlayerID);
            int requiredRestPacks = RestPackRequiredToFullyRecoverFromCondition(player.ConditionInt);
            if (requiredRestPacks > 0)
            {
                AddRestPacks(player, requiredRestPacks);
            }
        }
        UseRestPacks();
    }

    public void FullyRecoverMoraleForTeam()
    {
        List<PlayerData> players = new List<PlayerData>();
        List<int> moralePacks = new List<int>();
        
        foreach (PlayerData player in Singleton<UserManager>.Instance.SquadData.Players)
        {
            if(player.Morale >= TargetMoraleValue)
            {
                continue;
            }
            players.Add(player);
            moralePacks.Add(Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredMoralePackToRecover(TargetMoraleValue - player.Morale));
        }
        
        // The request is skipped when nobody is below morale 80, so no empty call is made.
        if(players.Count > 0)
        {
            UseMoralePacks(players, moralePacks);
        }
    }

    public void FullyRecoverMoraleForLineUp()
    {
        List<PlayerData> players = new List<PlayerData>();
        List<int> moralePacks = new List<int>();
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        foreach (UnitLineUp lineup in squadData.LineUp)
        {
            if (SquadData.IsReserveOrSubstitute(lineup.Role))
                continue;

            PlayerData player = squadData.GetPlayerData(lineup.PlayerID);
            
            if (player.Morale >= TargetMoraleValue)
            {
                continue;
            }
            players.Add(player);
            moralePacks.Add(Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredMoralePackToRecover(TargetMoraleValue - player.Morale));
        }

        if (players.Count > 0)
        {
            UseMoralePacks(players, moralePacks);
        }
    }

    public void FullyHealPlayersInLineup()
    {
        SquadData squadData = Singleton<UserManager>.Instance.SquadData;
        List<PlayerData> players = new List<PlayerData>();
        List<int> healthPacks = new List<int>();
        foreach (UnitLineUp lineup in squadData.LineUp)
        {
            if (SquadData.IsReserveOrSubstitute(lineup.Role))
                continue;

            PlayerData player = squadData.GetPlayerData(lineup.PlayerID);
            // Players with no RecoveryRemain are skipped. For the rest, the remaining amount sets
            // the health pack count through the item settings.
            if (player.RecoveryRemain == 0)
            {
                continue;
            }
            players.Add(player);
            healthPacks.Add(Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredHealthPackForInjury(player.RecoveryRemain));
        }

        if (players.Count > 0)
        {
            UseHealthPacks(players, healthPacks);
        }
    }

    /// <summary>
    /// Costs a fixed number of packs from the server settings, regardless of how many players are
    /// resting.
    /// </summary>
    public void SpeedUpRest()
    {
        if (RestPacksNeededToSpeedUpRest > Singleton<UserManager>.Instance.UserData.recoveryPacks)
        {
            HandleNotEnoughRestPack();
            return;
        }

        IsBusy = true;
        Singleton<MatchDataManager>.Instance.CanModifySquadData(delegate (bool canModify)
        {
            TrainingAvailable = canModify;
            if (!canModify)
            {
                ShowCannotModifySquadWarning();
                IsBusy = false;
                return;
            }

        NetworkController.Instance.SpeedUpRestCycle((bool success, JObject data) =>
        {
            Debug.Log(data);
            Singleton<UserManager>.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
            AchievementManager.Instance.UpdateAchievements(data);
            IsBusy = false;
        });
        });
    }

    /// <summary>
    /// Stages only enough packs to lift each selected player to condition 30, not to full
    /// condition.
    /// </summary>
    public void RestPlayerToTrain()
    {
        selectedRestPacks.Clear();
        foreach(PlayerData player in selectedPlayers)
        {
            int requiredRestPacks = RestPackRequiredToTrainFromCondition(player.ConditionInt);
            if (requiredRestPacks > 0)
            {
                AddRestPacks(player, requiredRestPacks);
            }
        }
        UseRestPacks();
    }

    public bool HasEnoughRestPacksToRestSelectedPlayerForTraining()
    {
        int reqRestPacks = 0;
        foreach (PlayerData player in selectedPlayers)
        {
            int requiredRestPacks = RestPackRequiredToTrainFromCondition(player.ConditionInt);
            if (requiredRestPacks > 0)
            {
                reqRestPacks += requiredRestPacks;
            }
        }
        // Compares the same total that RestPlayerToTrain would stage with the stock, so the UI can
        // check before spending.
        return reqRestPacks <= Singleton<UserManager>.Instance.UserData.recoveryPacks;

    }

    /// <summary>
    /// Per-drill entry from the training response: the drill name and the attributes it raised.
    /// </summary>
    [System.Serializable]
    public struct DrillResult
    {
        public string DrillName;
        public List<string> AttributeGained;
    }

    /// <summary>
    /// Per-player entry: StarUp drives the popups in ShowPlayersStarUpRoutine, and AttributeGained
    /// feeds GetTrainingPerformanceScore.
    /// </summary>
    [System.Serializable]
    public struct PlayerResult
    {
        public System.Guid PlayerID;
        public List<string> AttributeGained;
        public bool StarUp;
    }

    /// <summary>
    /// A quick-train program set in the editor; each Items entry is a comma-separated list of
    /// intensity names.
    /// </summary>
    [System.Serializable]
    public struct QuickTrainProgram
    {
        public string Name;
        public string[] Items;
    }

    private void InitQuickTrain()
    {
        QuickTrainData = new Dictionary<string, List<List<TrainingDrillCardContent.Intensity>>>();
        foreach (QuickTrainProgram qt in QuickTrainPrograms)
        {
            List<List<TrainingDrillCardContent.Intensity>> items = new List<List<TrainingDrillCardContent.Intensity>>();
            foreach(string item in qt.Items)
            {
                // Example: "Light, Heavy,Very Heavy" splits and trims to Light, Heavy, VeryHeavy.
                // Names matching no case are dropped silently, so a misspelling shortens the
                // sequence.
                string[] intensityNames = item.Split(new char[] { ',' });
                List<TrainingDrillCardContent.Intensity> intensities = new List<TrainingDrillCardContent.Intensity>();
                foreach(string intensity in intensityNames)
                {
                    switch(intensity.Trim())
                    {
                        case "Very Light":
                            intensities.Add(TrainingDrillCardContent.Intensity.VeryLight);
                            break;
                        case "Light":
                            intensities.Add(TrainingDrillCardContent.Intensity.Light);
                            break;
                        case "Medium":
                            intensities.Add(TrainingDrillCardContent.Intensity.Medium);
                            break;
                        case "Heavy":
                            intensities.Add(TrainingDrillCardContent.Intensity.Heavy);
                            break;
                        case "Very Heavy":
                            intensities.Add(TrainingDrillCardContent.Intensity.VeryHeavy);
                            break;
                    }
                }
                items.Add(intensities);
            }
            // Dictionary.Add throws ArgumentException if two programs share a Name.
            QuickTrainData.Add(qt.Name, items);
        }
    }

    public List<TrainingDrillCardContent.Intensity> GetDrillsForQuickTrain(string program)
    {
        // An unknown program name throws KeyNotFoundException.
        List<List<TrainingDrillCardContent.Intensity>> programs = QuickTrainData[program];
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can be
        // picked. The stored list itself is returned, so a caller that changes it changes the
        // program data.
        int rand = UnityEngine.Random.Range(0, programs.Count);
        return programs[rand];
    }

    /// <summary>
    /// A reward name and amount as listed by GetTrainingRewards and passed back to
    /// ClaimTraningRewards.
    /// </summary>
    [System.Serializable]
    public struct TrainingReward
    {
        public string Reward;
        public double Amount;
    }

    /// <summary>
    /// Working queue for ShowPlayersStarUpRoutine, cleared and refilled from PlayerGains on each
    /// run.
    /// </summary>
    private Queue<PlayerResult> displayPlayerUpgradeQueue = new Queue<PlayerResult>();

    private List<PlayerData> selectedPlayers = new List<PlayerData>();
    private List<string> selectedDrills = new List<string>();
    /// <summary>
    /// Maps a player ID to its staged rest pack count; AddRestPacks builds it and UseRestPacks
    /// reads it.
    /// </summary>
    private Dictionary<Guid, int> selectedRestPacks = new Dictionary<Guid, int>();

    /// <summary>
    /// Set by a successful Train.
    /// </summary>
    public List<DrillResult> DrillResults { get; private set; }
    public List<PlayerResult> PlayerGains { get; private set; }
    public Dictionary<string, TrainingBonusLevelData> TrainingBonusGains { get; private set; }
    public float TrainingExpGained { get; private set; }
    /// <summary>
    /// GetTrainingBonus fills both from the same trainingBonus key. Train later reuses After's
    /// dictionary for TrainingBonusGains and then replaces After.
    /// </summary>
    public Dictionary<string, TrainingBonusLevelData> TrainingBonusesBefore { get; private set; }
    public Dictionary<string, TrainingBonusLevelData> TrainingBonusesAfter { get; private set; }

    /// <summary>
    /// Raises IsBusy around the fetch and calls onComplete, if given, after both tables are stored.
    /// </summary>
    public void GetTrainingBonus(UnityAction onComplete)
    {
        IsBusy = true;
        NetworkController.Instance.GetTrainingBonus(Singleton<UserManager>.Instance.SquadData.ID, (bool success, JObject data) =>
        {
            Debug.Log(data);
            TrainingBonusesBefore = NetworkResponseHelper.GetData<Dictionary<string, TrainingBonusLevelData>>(NetworkKeys.trainingBonus, data);
            TrainingBonusesAfter = NetworkResponseHelper.GetData<Dictionary<string, TrainingBonusLevelData>>(NetworkKeys.trainingBonus, data);

            IsBusy = false;
            if(onComplete != null)
            {
                onComplete.Invoke();
            }
        });
    }

    /// <summary>
    /// pause is passed straight to the request, and the returned player replaces the stored one in
    /// the squad.
    /// </summary>
    public void SetSpecialityTraining(PlayerData player, Guid speciality, bool pause)
    {
        IsBusy = true;
        NetworkController.Instance.TrainSpeciality(Singleton<UserManager>.Instance.SquadData.ID, player.ID, speciality, pause, (bool success, JObject data) =>
        {
            Debug.Log(data);

            PlayerData playerData = NetworkResponseHelper.GetData<PlayerData>(NetworkKeys.cricketPlayerData, data);
            UpdatePlayerData(playerData);

            IsBusy = false;
        });
    }

    public void SetRoleTraining(PlayerData player, string role, bool pause)
    {
        IsBusy = true;
        NetworkController.Instance.TrainRole(Singleton<UserManager>.Instance.SquadData.ID, player.ID, role, pause, (bool success, JObject data) =>
        {
            Debug.Log(data);

            PlayerData playerData = NetworkResponseHelper.GetData<PlayerData>(NetworkKeys.cricketPlayerData, data);
            UpdatePlayerData(playerData);
            IsBusy = false;
        });
    }
    
    private void UpdatePlayerData(PlayerData newPlayerData)
    {
        Singleton<UserManager>.Instance.SquadData.UpdatePlayerData(newPlayerData);
    }

    /// <summary>
    /// Points each selected entry at the squad's current instance by ID. A player missing from the
    /// squad is not removed; the slot takes whatever GetPlayerData returns for that ID.
    /// </summary>
    private void UpdateSelectedPlayers()
    {
        for(int i = 0; i < selectedPlayers.Count; i++)
        {
            Guid playerId = selectedPlayers[i].ID;
            selectedPlayers[i] = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerId);
        }
    }

    /// <summary>
    /// Opens the item pack popup on the rest pack tab; the other Handle methods differ only in the
    /// tab they open.
    /// </summary>
    public void HandleNotEnoughRestPack()
    {
        ItemPackPopup popup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
        popup.SetStartTab(ItemPackPopup.ItemPackType.RestPack);
    }

    public void HandleNotEnoughHealthPack()
    {
        ItemPackPopup popup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
        popup.SetStartTab(ItemPackPopup.ItemPackType.HealthPack);
    }

    public void HandleNotEnoughMoralePack()
    {
        ItemPackPopup popup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
        popup.SetStartTab(ItemPackPopup.ItemPackType.Morale);
    }

    public void HandleNotEnoughCash()
    {
        ItemPackPopup popup = (ItemPackPopup)UIManager.inst.SpawnPopup("ItemPackPopup");
        popup.SetStartTab(ItemPackPopup.ItemPackType.Cash);
    }

    public void ShowPlayersStarUp()
    {
        StartCoroutine(ShowPlayersStarUpRoutine());
    }

    private IEnumerator ShowPlayersStarUpRoutine()
    {
        if(PlayerGains.Count == 0)
        {
            yield break;
        }

        displayPlayerUpgradeQueue.Clear();

        foreach (PlayerResult playerGain in PlayerGains)
        {
            displayPlayerUpgradeQueue.Enqueue(playerGain);
        }

        while (displayPlayerUpgradeQueue.Count > 0)
        {
            PlayerResult playerGain = displayPlayerUpgradeQueue.Dequeue();
            // Gains without a star-up are dequeued and skipped without showing a popup.
            if (!playerGain.StarUp)
                continue;

            var popup = (PlayerUpgradePopup)UIManager.inst.SpawnPopup("PlayerUpgradePopup");
            PlayerData playerData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(playerGain.PlayerID);
            popup.SetPlayerData(playerData);
            // Waits until the popup's object is inactive, so star-up popups appear one after
            // another rather than stacked.
            yield return new WaitUntil(() => !popup.gameObject.activeInHierarchy);
        }

        yield break;
    }

    /// <summary>
    /// Starts at 100 and subtracts penalties for each playing lineup member, for average lineup
    /// condition, and for missing bowler or batter setup, then clamps to 0 to 100. Example: with a
    /// condition sum of 880, all morale above 80, no injuries and both groups set, the score is 100
    /// - 10 = 90. One injured player with morale 50 in that lineup gives 90 - 30 - 1 = 59.
    /// </summary>
    public float CalculatePreparationLevel(SquadData squad, out int restPacksNeeded, out bool bowlersNotSet, out bool battersNotSet, out int moralePacksNeeded, out int injuryInLineup, out int healthPacksNeeded)
    {
        // Fewer than 5 bowlers or fewer than 11 batters counts as not set, and each costs 10
        // points further down.
        bowlersNotSet = squad.Bolwers.Count < 5;
        battersNotSet = squad.Batters.Count < 11;

        restPacksNeeded = 0;
        moralePacksNeeded = 0;
        injuryInLineup = 0;
        healthPacksNeeded = 0;

        float preparation = 100;
        
        //player condition
        foreach(UnitLineUp lineup in squad.LineUp)
        {
            if (SquadData.IsReserveOrSubstitute(lineup.Role))
                continue;

            PlayerData player = squad.GetPlayerData(lineup.PlayerID);
            // The out pack counts aim at full condition and morale 80, separately from the
            // penalties applied to the score.
            restPacksNeeded += RestPackRequiredToFullyRecoverFromCondition(player.ConditionInt);
            if(player.IsPlayerInjured)
            {
                injuryInLineup += 1;
                healthPacksNeeded += Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredHealthPackForInjury(player.RecoveryRemain);
                preparation -= 30;
            }
            if (player.Morale < TargetMoraleValue)
            {
                moralePacksNeeded += Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredMoralePackToRecover((TargetMoraleValue - player.Morale));
            }

            // Morale above 80 costs nothing, and each lower 20-point band costs 0.5 more. A morale
            // of exactly 80 costs 0.5, and 20 or less costs 2.
            if(player.Morale > 60 && player.Morale <= 80)
            {
                preparation -= 0.5f;
            } else if(player.Morale > 40 && player.Morale <= 60)
            {
                preparation -= 1.0f;
            } else if(player.Morale > 20 && player.Morale <= 40)
            {
                preparation -= 1.5f;
            } else if(player.Morale <= 20)
            {
                preparation -= 2.0f;
            }
        }

        //squad condition
        float conditionSum = 0;

        foreach (PlayerData player in squad.LineUpPlayers())
        {
            conditionSum += player.ConditionInt;
        }
        
        // conditionSum holds the sum of condition over the lineup players, and it is divided by a
        // fixed 11. A lineup summing to 880 averages 80, which costs (100 - 80) / 2 = 10 points. A
        // lineup of fewer than 11 players lowers the average and raises the penalty.
        preparation -= ((100 - conditionSum/11) / 2);

        //bowlers and batters setting
        if (bowlersNotSet)
            preparation -= 10;
        if (battersNotSet)
            preparation -= 10;

        // The clamp keeps heavy penalties, such as several injuries, from pushing the score below
        // 0.
        return Mathf.Clamp(preparation, 0f, 100f);
    }

    /// <summary>
    /// Searches all gains for the player; the last matching entry wins, and no match returns 0.
    /// </summary>
    public int GetTrainingPerformanceScore(PlayerData playerData)
    {
        int trainingGain = 0;
        foreach (PlayerResult playerResult in PlayerGains)
        {
            if (playerResult.PlayerID != playerData.ID)
                continue;

            // A single attribute starting with "Special" or "Role" reports the player's stored
            // progress value instead of a count. Any other gain list scores its attribute count.
            if(playerResult.AttributeGained.Count == 1 && playerResult.AttributeGained[0].StartsWith("Special"))
            {
                trainingGain = playerData.SpecialityTrainingProgress;
            } else if(playerResult.AttributeGained.Count == 1 && playerResult.AttributeGained[0].StartsWith("Role"))
            {
                trainingGain = playerData.RoleTrainingProgress;
            } else
            {
                trainingGain = playerResult.AttributeGained.Count;
            }
        }
        return trainingGain;
    }

    /// <summary>
    /// Shows the localized live_starting text in the top menu's backdrop popup for every action
    /// that CanModifySquadData refuses.
    /// </summary>
    private void ShowCannotModifySquadWarning()
    {
        TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.live_starting));
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
    }

    public void GetTrainingRewards(System.Action<List<TrainingReward>> callback)
    {
        NetworkController.Instance.GetTrainingRewards((bool success, JObject data) =>
        {
            Debug.Log(data);
            // Reads the TrainingReward key directly with the JObject indexer rather than through
            // NetworkResponseHelper, and hands the list to the callback unchanged.
            List<TrainingReward> rewards = data["TrainingReward"].ToObject<List<TrainingReward>>();
            callback(rewards);
        });
    }

    public void ClaimTraningRewards(string reward, double amount, System.Action<bool> callback, bool autoAddRewardToUserData = false)
    {
        NetworkController.Instance.ClaimTrainingReward(reward, amount, 
            (bool success, JObject data) =>
            {
                Debug.Log(data);
                
                // On a successful claim, the squad's ready flag is cleared. The reward is added to
                // local user data only when autoAddRewardToUserData is set.
                bool claimedSuccess = NetworkResponseHelper.GetData<bool>(NetworkKeys.claimedSuccess, data);
                if (claimedSuccess)
                {
                    Debug.Log(string.Format("reward claimed: {0} x {1}", reward, amount));
                    Singleton<UserManager>.Instance.SquadData.TrainingRewardReadyToClaimed = false;
                    if (autoAddRewardToUserData)
                    {
                        Singleton<UserManager>.Instance.ClaimReward(reward, amount);
                    }
                    AchievementManager.Instance.UpdateAchievements(data);
                }

                // The callback runs on both outcomes and receives the claim result.
                callback(claimedSuccess);
                
            });
    }
}
