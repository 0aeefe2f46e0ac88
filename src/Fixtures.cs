/*
 * Drives the fixtures screen. Each time the canvas is enabled, it asks MatchDataManager for
 * fixture data and fills the player's own fixture view, then the friend fixture view. It then
 * schedules another load for just after the next local midnight. A busy flag and the loader popup
 * bracket each load, and disabling the canvas stops the coroutines and clears both. A static
 * instance, set in Awake, lets other code add or remove live matches in the now-playing view. Two
 * tutorial hooks move the own fixture view between the tutorial match and the current match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Fixtures : BaseContentCanvas
{
    public GameObject WeekRowPrefab;
    public MatchRow MatchRowPrefab;
    public FixtureView MyFixtureView;
    public FixtureView FriendFixtureView;
    public FixtureView NowPlayingView;
    static Fixtures instance;
    public static Fixtures Instance => instance;

    bool isTutorialPlay = false;

    [SerializeField] RectTransform fixtureTutorial;
    [SerializeField] TextMeshProUGUI homeText;
    [SerializeField] TextMeshProUGUI awayText;

    RectTransform tutorial;

    void OnTutorialButtonPress()
    {
        if (tutorial == null && UserManager.Instance.ClubData.Competitives != null && UserManager.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League))
        {
            // The tutorial is parented to the shared UI canvas rather than this one. Unity's null
            // check also treats a destroyed tutorial as null, so a closed tutorial can be spawned
            // again.
            tutorial = Instantiate(fixtureTutorial, UIManager.inst.canvas.GetComponent<Transform>());
            tutorial.gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Init();
        var localizationManager = LocalizationManager.Instance;
        homeText.text = localizationManager.GetText(LocalizationKeys.Match.home_team);
        awayText.text = localizationManager.GetText(LocalizationKeys.Match.away_team);
    }

    bool isBusy;
    void LoadData()
    {
        // This guard stops a second request while one is still in flight. The flag is cleared only
        // after both views are filled, or in OnDisable.
        if (isBusy)
            return;

        isBusy = true;
        LoaderPopup.Show();
        MatchDataManager.Instance.GetFixture(TutorialManager.Instance.ShowTutorialMatch, (isShowTutorial, fixtureData) =>
        {
            // The first callback argument is ignored. The views are filled in a coroutine so the
            // loader stays up until MyFixtureView has finished.
            StartCoroutine(LoadDataAfterGetFixture(fixtureData));
        });
    }

    IEnumerator LoadDataAfterGetFixture(FixtureData fixtureData)
    {
        yield return StartCoroutine(ProcessDataCoroutine(fixtureData));
        isBusy = false;
        LoaderPopup.Hide();

        StartCoroutine(WaitAndRefreshRoutine());
    }

    IEnumerator WaitAndRefreshRoutine()
    {
        // Worked example: at 22:30 local time, nextDay is tomorrow at 00:00, so the wait is 5400 s
        // plus 1, which is 5401 s. The wait is realtime, so Time.timeScale does not stretch it.
        DateTime nextDay = DateTime.Now.AddDays(1).Date;
        TimeSpan timeUntilNextDay = nextDay - DateTime.Now;
        Debug.Log("time until next refresh: " + timeUntilNextDay);
        yield return new WaitForSecondsRealtime((float)timeUntilNextDay.TotalSeconds + 1);
        
        LoadData();
    }
    
    void ProcessData(JObject data)
    {
        // Converts the JSON with Newtonsoft's ToObject, then reuses the FixtureData overload.
        var fixtureData = data.ToObject<FixtureData>();
        ProcessData(fixtureData);
    }

    IEnumerator ProcessDataCoroutine(FixtureData fixtureData)
    {
        MyFixtureView.MatchList = fixtureData.MyFixture;
        // The own fixture view is fully updated before the friend list is assigned. The friend
        // view itself updates synchronously.
        yield return StartCoroutine(MyFixtureView.UpdateDataCoroutine());
        FriendFixtureView.MatchList = fixtureData.FriendFixture;
        FriendFixtureView.UpdateData();
    }

    void ProcessData(FixtureData fixtureData)
    {
        MyFixtureView.MatchList = fixtureData.MyFixture;
        MyFixtureView.UpdateData();
        FriendFixtureView.MatchList = fixtureData.FriendFixture;
        FriendFixtureView.UpdateData();
    }

    public void AddNowPlaying(MatchData matchData)
    {
        // This goes through the static Instance, so it changes the view of the Fixtures that awoke
        // last. The whole list is then redrawn.
        Instance.NowPlayingView.MatchList.Add(matchData);
        Instance.NowPlayingView.UpdateData();
    }

    public void RemoveNowPlaying(MatchData matchData)
    {
        // List.Remove deletes only the first equal entry and returns false when there is none. In
        // that case the view is not redrawn.
        bool found = Instance.NowPlayingView.MatchList.Remove(matchData);
        if (found)
            Instance.NowPlayingView.UpdateData();
    }

    protected override void OnEnable()
    {
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
        PaginationPanel.inst.SetPaginationPageAmount(0);
        LoadData();
    }

    protected override void OnDisable()
    {
        // Stopping the coroutines cancels any pending load and the midnight refresh. Without the
        // reset below, the busy flag and the loader would stay set.
        StopAllCoroutines();
        if (isBusy)
        {
            LoaderPopup.Hide();
            isBusy = false;
        }
    }

    /// tutorial
    public void relocateToMatchTutorial()
    {
        MyFixtureView.UpdateTutorialMatchPosition();
    }
    public void relocateToNormal()
    {
        MyFixtureView.GotoCurrentMatch();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
