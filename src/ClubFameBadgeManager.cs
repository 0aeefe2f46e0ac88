/*
 * Looks up club tier badge sprites in an Inspector list, and keeps the user's fame and ranking
 * data and the on-screen tier displays in step. Awake publishes the component through the static
 * Instance and creates a ClubTierRecorder; OnDestroy disposes the recorder and then clears
 * Instance. Tiers 1 to 7 map to badge entries with the same id. Tier 8 with a world ranking from 1
 * to 100 maps to entry "9"; otherwise it maps to entry "8". RefreshAllDisplayedClubTier redraws
 * the home, top menu and club shelf views, then asks the recorder to check for a tier change.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class ClubFameBadgeManager : MonoBehaviour {
    [SerializeField]
    private List<ClubFameBadgeLevelList> clubFameLevelList;

	public static ClubFameBadgeManager Instance;
	private ClubTierRecorder clubTierRecorder;

	public ClubTierRecorder ClubTierRecorder {
		get { return this.clubTierRecorder; }
	}

	#region COROUTINE

	private void Awake() {
		ClubFameBadgeManager.Instance = this;
		this.clubTierRecorder = new ClubTierRecorder ();
		this.clubTierRecorder.Initialize ();
	}

	private void OnDestroy() {
		if (this.clubTierRecorder != null) {
			this.clubTierRecorder.Dispose ();
		}
		ClubFameBadgeManager.Instance = null;
	}

	/// <summary>
	/// Declared with new, so this version runs only when called through a ClubFameBadgeManager
	/// reference; a call through a MonoBehaviour reference goes straight to the base method. Before
	/// the base call stops the coroutines, it reports any running tier-up or weekly calibration
	/// popup coroutine to the recorder as finished.
	/// </summary>
	public new void StopAllCoroutines() {
		if (this.clubTierRecorder.HasTierUpPopupCoroutineRunning) {
			this.clubTierRecorder.OnSpawnPopupCoroutineFinished (ClubTierRecorder.PopupDisplayType.ClubTierUp);
		}

		if (this.clubTierRecorder.HasCalibratePopupCoroutineRunning) {
			this.clubTierRecorder.OnSpawnPopupCoroutineFinished (ClubTierRecorder.PopupDisplayType.WeeklyCalibration);
		}
		base.StopAllCoroutines ();
	}

	#endregion COROUTINE

    public ClubFameBadgeLevelList GetClubFameBadge(string id) {
        // Returns null when no entry has the id.
        return clubFameLevelList.FirstOrDefault(b => b.id == id);
    }

    public ClubFameBadgeLevelList GetClubFameBadge(int id) {
        return GetClubFameBadge(id.ToString());
    }

    public Sprite GetClubFameBadgeSprite(ClubData clubData) {
        return GetClubFameSprite(clubData.ClubTier, clubData.WorldRanking, false);
    }

    public Sprite GetClubFameSprite(string clubTier, long worldRanking, bool isHighres) {
        // int.Parse throws FormatException for a non-numeric tier. The parsed number only picks
        // the branch; the original string is still used as the lookup id.
        int clubTierInt = int.Parse(clubTier);

		if (clubTierInt >=1 && clubTierInt <= 7) {
            if (isHighres) {
                return GetClubFameBadge(clubTier).fameBadgeHighres;
            } else {
                return GetClubFameBadge(clubTier).fameBadgeLowres;
            }
        } else if (clubTierInt == 8) {
			// Example: tier "8" with ranking 37 returns entry "9", while ranking 0 or 101 returns
			// entry "8".
			if (worldRanking >= 1 && worldRanking <= 100) {
                if (isHighres) {
                    return GetClubFameBadge("9").fameBadgeHighres;
                } else {
                    return GetClubFameBadge("9").fameBadgeLowres;
                }
            } else {
                if (isHighres) {
                    return GetClubFameBadge("8").fameBadgeHighres;
                } else {
                    return GetClubFameBadge("8").fameBadgeLowres;
                }
            }
        }

        // Tiers below 1 or above 8 have no badge and return null.
        return null;
    }

    /// <summary>
    /// Uses the same mapping as the string overload; GetClubFameBadge(int) turns the id back into a
    /// string for the lookup.
    /// </summary>
    public Sprite GetClubFameSprite(int lv, long worldRanking, bool isHighres) {
        // badge image 8 and 9 are same tier
		if (lv >= 1 && lv <= 7) {
            if (isHighres) {
                return GetClubFameBadge(lv).fameBadgeHighres;
            } else {
                return GetClubFameBadge(lv).fameBadgeLowres;
            }
		} else if (lv == 8) {
			if (worldRanking >= 1 && worldRanking <= 100) {
                if (isHighres) {
                    return GetClubFameBadge(9).fameBadgeHighres;
                } else {
                    return GetClubFameBadge(9).fameBadgeLowres;
                }
            } else {
                if (isHighres) {
                    return GetClubFameBadge(8).fameBadgeHighres;
                } else {
                    return GetClubFameBadge(8).fameBadgeLowres;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Copies managerFame and squadFame from a server response into the shared SquadData. World
    /// ranking is not touched here.
    /// </summary>
    public void UpdateSquadDataFame(JObject data) {
        SquadData squad = Singleton<UserManager>.Instance.SquadData;

        squad.ManagerFame = NetworkResponseHelper.GetData<long>(NetworkKeys.managerFame, data);
        squad.SquadFame = NetworkResponseHelper.GetData<long>(NetworkKeys.squadFame, data);
    }


    public void UpdateSquadDataFameAndWorldRanking(System.Guid ownClubId, ClubCompareData ownClub, System.Guid opponentClubId, ClubCompareData opponentClub) {
        ClubData clubData = Singleton<UserManager>.Instance.ClubData;
        SquadData squad = Singleton<UserManager>.Instance.SquadData;
        // The user's club may be on either side of the comparison, so both ids are checked. If
        // both match, the opponent values are written last and win.
        if (ownClubId == clubData.ID) {
            clubData.WorldRanking = ownClub.WorldRanking;
            squad.ManagerFame = ownClub.Squad.ManagerFame;
            squad.SquadFame = ownClub.Squad.SquadFame;
        }
        if (opponentClubId == clubData.ID) {
            clubData.WorldRanking = opponentClub.WorldRanking;
            squad.ManagerFame = opponentClub.Squad.ManagerFame;
            squad.SquadFame = opponentClub.Squad.SquadFame;
        }
    }

	/// <summary>
	/// The three views redraw first, and the recorder check runs after them. Each helper skips its
	/// view when that view is missing or inactive.
	/// </summary>
	public void RefreshAllDisplayedClubTier() {
		this.RefreshDisplayedClubTierHome ();
		this.RefreshDisplayedClubTierTopMenu ();
		this.RefreshDisplayedClubTierShelf ();
		this.clubTierRecorder.CheckForClubTierChanged ();
	}

	private void RefreshDisplayedClubTierHome() {
		Home home = Home.Instance;
		// Skipped when the home screen is absent or inactive, and again when there is no match
		// preview, because the emblem being refreshed lives in that preview.
		if (home == null || home.gameObject.activeSelf == false) return;

		HomeMatchPreviewContent content = Home.Instance.MatchPreviewContent;
        if (content.IsMatchExist() == false) return;

		content.RefreshDisplayedUserTeamEmblem ();
	}

	private void RefreshDisplayedClubTierTopMenu() {
        if (TopMenu.Instance == null) return;

        TopMenu.Instance.UpdateClubFame ();
    }

	private void RefreshDisplayedClubTierShelf() {
		Club club = Club.Instance;
		if (club == null || club.gameObject.activeSelf == false) return;

		Club.Instance.RefreshDisplayedClubFameBadge ();
	}

	/// <summary>
	/// One Inspector row: a badge id with its low- and high-resolution sprites.
	/// </summary>
	[System.Serializable]
    public class ClubFameBadgeLevelList {
        public string id;
        public Sprite fameBadgeLowres;
        public Sprite fameBadgeHighres;
    }
}
