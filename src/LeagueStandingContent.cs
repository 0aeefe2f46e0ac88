/*
 * Shows the player's league standings table. When enabled, it checks whether the club has a league
 * entry. If there is none, it shows the no-match panel. Otherwise UpdateTable clears the rows and
 * starts UpdateTableRoutine. That routine requests the standings through NetworkController, waits
 * for the callback to fill leagueStandingData, then runs PopulateUICoroutine to add one
 * standingNode row per entry under tableContent, a few rows per frame. isBusy is true from the
 * request until the last row is built, and disabling the object stops the coroutines and clears
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class LeagueStandingContent : MonoBehaviour
{

	/// <summary>
	/// True while a fetch-and-populate pass is running; outside callers can read it to know whether
	/// the table is still being built.
	/// </summary>
	public bool IsBusy { get { return isBusy; } }

	[SerializeField] RectTransform tableContent;
	[SerializeField] RectTransform standingNode;
	[SerializeField] RectTransform NoMatchContent;
	[SerializeField] RectTransform leagueTutorial;
	/// <summary>
	/// Holds the spawned tutorial copy so OnTutorialPlay creates at most one at a time.
	/// </summary>
	RectTransform tutorial;
	bool isBusy;


	/// <summary>
	/// Assigned in Start and cleared in OnDestroy, so it is null before the first Start and after
	/// this object is destroyed.
	/// </summary>
	public static LeagueStandingContent Instance
	{
		get
		{
			return instance;
		}
	}

	void OnEnable ()
	{
		//only load standings when the season has started
		if (SeasonStarted() == false) {
			ShowNoMatch();
		} else {
			UpdateTable();
		}
	}


    public void OnTutorialPlay()
    {
		// Unity's overloaded null check also treats a destroyed tutorial object as null, so a new
		// copy can be spawned after the old one is destroyed.
		if (tutorial == null) {
			tutorial = Instantiate(leagueTutorial, UIManager.inst.canvas.GetComponent<Transform>());
			tutorial.gameObject.SetActive (true);
		}
    }

    // Check if the player's league is not based on standing (aka PreSeason, FriendlyLeague)
    bool SeasonStarted()
    {
		// A null Competitives dictionary counts as not started, the same as a missing League key.
		return Singleton<UserManager>.Instance.ClubData.Competitives != null && Singleton<UserManager>.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League);
    }

    void Start()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	void OnDisable()
	{
		// Stopping the coroutines abandons any pending wait on the network callback and any
		// half-built table, so isBusy must be cleared here or it would stay true.
		StopAllCoroutines();
		isBusy = false;
	}

	public void UpdateTable()
	{
		NoMatchContent.gameObject.SetActive (false);
		// Only update current match table when the match is live or the table is not updated
		if (Singleton<MatchDataManager>.Instance.GetLiveMatchCountDown > 120f || tableContent.childCount == 0)
		{
            // Unity cannot start a coroutine on an inactive object, so the method returns before
            // clearing the old rows.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("LeagueStandingContent: unable to UpdateTableRoutine() from backend because the page is inactive.");
                return;
            }

            ClearUI();
			StartCoroutine (UpdateTableRoutine ());
		}

	}

	public void ShowNoMatch ()
	{
		NoMatchContent.gameObject.SetActive (true);
	}

	IEnumerator UpdateTableRoutine()
	{
		// Checked again because UpdateTable is public and can run without the SeasonStarted check
		// made in OnEnable.
		if (!Singleton<UserManager>.Instance.ClubData.Competitives.ContainsKey (CompetitiveType.League)) {
			Debug.Log("league does not exist...");
			yield break;
		}

		isBusy = true;
		// Local flag captured by the callback below; the coroutine polls it each frame until the
		// response has been handled.
		bool loading = true;

		Guid leagueId = Singleton<UserManager>.Instance.ClubData.Competitives [CompetitiveType.League];
		Debug.Log("league ID: " + leagueId);
		NetworkController.Instance.GetLeagueStanding(leagueId, delegate (bool success, JObject data)
		{
			Debug.Log("league standing data:");
			Debug.Log(data);
			// If the request failed or the response lacks these keys, the table is left empty.
			try {
				leagueStandingData = success ? data["LeagueStandingData"]["ClubDetail"].ToObject<List<LeagueStadingEntry>>() : null;
			} catch (Exception e) {
				Debug.LogWarning(e);
				leagueStandingData = null;
			}
			// Turning a null result into an empty list means PopulateUICoroutine always has a list
			// to iterate, which produces an empty table.
			if (leagueStandingData == null) {
				leagueStandingData = new List<LeagueStadingEntry>();
			}
			loading = false;
		});
		yield return new WaitWhile(() => loading == true);
		// Waiting on the nested coroutine keeps isBusy true until the last row exists.
		yield return StartCoroutine(PopulateUICoroutine());
		isBusy = false;
	}

	/// <summary>
	/// Each row costs 3 points against a budget of 12 per frame, so rows are built four at a time.
	/// For example, 10 entries give rows 1-4 in one frame, 5-8 in the next and 9-10 in the third.
	/// </summary>
	IEnumerator PopulateUICoroutine()
	{
		int currentActionScore = 0;
		const int maximumActionScorePerFrame = 12;
		const int scoreForInstantiate = 3;

		foreach (LeagueStadingEntry standingData in leagueStandingData)
		{
			RectTransform tableEntry = Instantiate(standingNode);
			tableEntry.SetParent(tableContent);
			// SetParent keeps the world transform by default, so scale and local position are
			// reset afterwards to sit the row in the table layout.
			tableEntry.localScale = Vector3.one;
			tableEntry.localPosition = Vector3.zero;
			LeagueStandingNode leagueStandingNode = tableEntry.GetComponent<LeagueStandingNode>();
			leagueStandingNode.SetTeamData(standingData.CurrentPosition, standingData.PositionChange,
				standingData.EmblemData, standingData.ClubName, CompetitiveType.League, 
				Singleton<UserManager>.Instance.ClubData.ID == standingData.ClubID, false); //We use club ID here since it has a flag to identify ourselves.
			leagueStandingNode.SetStatData(standingData.MatchPlayed,standingData.Won,standingData.Tied,standingData.Lost,standingData.NetRunRate,standingData.Points);
			leagueStandingNode.SetMatchHistory(standingData.Form);
			// Only other clubs' rows get a compare action pairing the player's club with that
			// row's club.
			if (standingData.ClubID != Singleton<UserManager>.Instance.ClubData.ID) {
				leagueStandingNode.SetClubCompareButton (Singleton<UserManager>.Instance.ClubData.ID, standingData.ClubID);
			}

			currentActionScore += scoreForInstantiate;
			if (currentActionScore >= maximumActionScorePerFrame) {
				yield return null;
				currentActionScore = 0;
			}
		}
	}

	/// <summary>
	/// Builds the same rows as PopulateUICoroutine, but all of them in a single frame.
	/// </summary>
	void PopulateUI()
	{
		foreach (LeagueStadingEntry standingData in leagueStandingData)
		{
			RectTransform tableEntry = Instantiate(standingNode);
			tableEntry.SetParent(tableContent);
			tableEntry.localScale = Vector3.one;
			tableEntry.localPosition = Vector3.zero;
			LeagueStandingNode leagueStandingNode = tableEntry.GetComponent<LeagueStandingNode>();
			leagueStandingNode.SetTeamData(standingData.CurrentPosition, standingData.PositionChange,
				standingData.EmblemData, standingData.ClubName, CompetitiveType.League,
				Singleton<UserManager>.Instance.ClubData.ID == standingData.ClubID, false);
			leagueStandingNode.SetStatData(standingData.MatchPlayed, standingData.Won, standingData.Tied, standingData.Lost, standingData.NetRunRate, standingData.Points);
			leagueStandingNode.SetMatchHistory(standingData.Form);
			if (standingData.ClubID != Singleton<UserManager>.Instance.ClubData.ID) {
				leagueStandingNode.SetClubCompareButton (Singleton<UserManager>.Instance.ClubData.ID, standingData.ClubID);
			}
		}
	}

	void ClearUI ()
	{
		NoMatchContent.gameObject.SetActive (false);

		// Destroy is deferred to the end of the frame, so enumerating the children while
		// destroying them visits every row, and childCount still counts them until then.
		foreach (RectTransform child in tableContent) {
			Destroy(child.gameObject);
		}
	}

	[Serializable]
	public struct LeagueStadingEntry
	{
		public Guid ClubID;
		public ClubEmblemData EmblemData;
		public string ClubName;
		public int MatchPlayed;
		public int Won;
		public int Tied;
		public int Lost;
		public float NetRunRate;
		public int Points;
		public List<MatchResult> Form;
		public int CurrentPosition;
		public int PositionChange;
	}

    static LeagueStandingContent instance;
    /// <summary>
    /// Written by the network callback and read by the populate methods; replaced on every fetch.
    /// </summary>
    List<LeagueStadingEntry> leagueStandingData;
}
