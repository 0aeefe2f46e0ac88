/*
 * Shows a cricket match's highlights in two scrolling columns, one per inning, filled either all
 * at once from a stored match report or one ball at a time from live data. The header methods put
 * the club that batted first over column 1 and the other club over column 2, and AddHighlight
 * sends each event by type to a helper that clones a node prefab under that inning's content and
 * adds player names to it. Per-inning flags are set when a list reaches its bottom and cleared
 * when the user drags it; Update uses them to keep a list pinned to its newest entry until
 * PopulateData turns that behaviour off. An info panel opens and closes with a short two-phase
 * tween.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// MatchHighlightsContent it has FirstInning and SecondInning that contain a Node
/// </summary>
public class MatchHighlightsContent : MonoBehaviour
{
    #region Header
    /// <summary>
    /// Inspector references for each column's header. Bat Inning 1 shows whichever club batted
    /// first, home or away, and Bat Inning 2 shows the other.
    /// </summary>
    [Header("Header")]
    [Header("Bat Inning 1")]
    [SerializeField]
    private TextMeshProUGUI clubName_BatInning1_Text = null;
    [SerializeField]
    private SetEmblemTemplate emblem_BatInning1 = null;
    [SerializeField]
    private TextMeshProUGUI first_inning_Text = null;

    [Header("Bat Inning 2")]
    [SerializeField]
    private TextMeshProUGUI clubName_BatInning2_Text = null;
    [SerializeField]
    private SetEmblemTemplate emblem_BatInning2 = null;
    [SerializeField]
    private TextMeshProUGUI second_inning_Text = null;

    /// <summary>
    /// ScrollRectListenable supplies both the normalized scroll position and onBeginDragCallback,
    /// and the snap-to-bottom flags depend on both.
    /// </summary>
    [Header("ScrollRects")]
    [SerializeField]
    private ScrollRectListenable firstInningScrollRect = null;
    [SerializeField]
    private ScrollRectListenable secondInningScrollRect = null;

    /// <summary>
    /// Parents for new node instances: inning 1 nodes go under Inning1Content and all other innings
    /// under Inning2Content.
    /// </summary>
    [Header("NodeContents")]
    [SerializeField]
    private RectTransform Inning1Content = null;
    [SerializeField]
    private RectTransform Inning2Content = null;

    /// <summary>
    /// Per-inning node lists. Indices returned by CreateHighlightsNodeGetAndIndex point into these,
    /// and new nodes are appended after any entries already assigned in the Inspector.
    /// </summary>
    [Header("Nodes")]
    [SerializeField]
    private List<ReportHighlightsNode> reportHighlightsFirstInningNodes = null;
    [SerializeField]
    private List<ReportHighlightsNode> reportHighlightsSecondInningNodes = null;

    /// <summary>
    /// Prefab cloned for every highlight node; the prefab itself is never added to the lists.
    /// </summary>
    [Header("InstanceNode")]
    [SerializeField]
    private ReportHighlightsNode reportHighlightsNode = null;

    /// <summary>
    /// Info panel state: isShowInfo changes only when a tween finishes, and the two sizes are the
    /// collapsed and expanded sizeDelta the tween moves between.
    /// </summary>
    [Header("Infomation")]
    [SerializeField]
    private Button infoButton = null;
    [SerializeField]
    private CanvasGroup infoCanvas = null;
    [SerializeField]
    private RectTransform infoRect = null;
    [SerializeField]
    private bool isShowInfo = false;
    [SerializeField]
    private Vector2 infoGroup_initsize = Vector2.zero;
    [SerializeField]
    private Vector2 infoGroup_endsize = Vector2.zero;
    [SerializeField]
    private Sprite infobuttonOff_sprite = null;
    [SerializeField]
    private Sprite infobuttonOn_sprite = null;

    [Header("TextLocalize")]
    [SerializeField]
    private TextMeshProUGUI info_injury_text = null;
    [SerializeField]
    private TextMeshProUGUI info_substitution_text = null;
    [SerializeField]
    private TextMeshProUGUI info_4s_text = null;
    [SerializeField]
    private TextMeshProUGUI info_6s_text = null;
    [SerializeField]
    private TextMeshProUGUI info_thirtyAchieved_text = null;
    [SerializeField]
    private TextMeshProUGUI info_fiftytyAchieved_text = null;
    [SerializeField]
    private TextMeshProUGUI info_centuryAchieved_text = null;
    [SerializeField]
    private TextMeshProUGUI info_wicketDown_text = null;
    [SerializeField]
    private TextMeshProUGUI info_bowledOutBowler_text = null;
    [SerializeField]
    private TextMeshProUGUI info_catchOut_text = null;
    [SerializeField]
    private TextMeshProUGUI info_runOut_text = null;
    [SerializeField]
    private TextMeshProUGUI info_legBeforeWicket_text = null;
    [SerializeField]
    private TextMeshProUGUI info_stumpedOut_text = null;
    #endregion

    /// <summary>
    /// Per inning, whether Update keeps that list pinned at the bottom. Set when the list is
    /// scrolled to the bottom or when OnEnable snaps there; cleared as soon as a drag begins.
    /// </summary>
    private bool isSnappingBottomWhenAddHighlightInning1 = false;
    private bool isSnappingBottomWhenAddHighlightInning2 = false;
    /// <summary>
    /// Inning number that selects the first column; any other inning value goes to the second
    /// column.
    /// </summary>
    private readonly int firstInning = 1;
    /// <summary>
    /// Switch for bottom snapping. Starts true; PopulateData sets it false and nothing here sets it
    /// back, so after a full report is loaded Update does nothing and OnEnable opens the lists at
    /// the top.
    /// </summary>
    private bool isAllowedSnappingBottom = true;

    /// <summary>
    /// Fills both columns from a finished match report. Snapping is turned off first so Update does
    /// not pull the lists down while the whole report is added, and both views go to the top so
    /// reading starts at the first event. Existing nodes are not removed; new nodes are appended
    /// after them.
    /// </summary>
    public void PopulateData(MatchReportData matchReportData)
    {
        isAllowedSnappingBottom = false;
        //set scroll rect snap to top
        firstInningScrollRect.verticalNormalizedPosition = 1;
        secondInningScrollRect.verticalNormalizedPosition = 1;

        ClubData matchData_homeClub = matchReportData.homeTeam.Club;
        ClubData matchData_awayClub = matchReportData.awayTeam.Club;

        // If the active emblem ID is not a key in Emblems, TryGetValue leaves the default value,
        // and that value is passed to SetEmblemPattern unchanged.
        ClubEmblemData ClubEmblem_home;
        matchData_homeClub.Emblems.TryGetValue(matchData_homeClub.ActiveEmblemID, out ClubEmblem_home);

        ClubEmblemData ClubEmblem_away;
        matchData_awayClub.Emblems.TryGetValue(matchData_awayClub.ActiveEmblemID, out ClubEmblem_away);

        // Column order follows batting order, not home and away: when homeBatFirst is false, the
        // away club goes in the inning 1 header.
        bool isHomeBatFirst = matchReportData.homeBatFirst;
        if (isHomeBatFirst)
        {
            clubName_BatInning1_Text.text = matchData_homeClub.Name;
            clubName_BatInning2_Text.text = matchData_awayClub.Name;

            emblem_BatInning1.SetEmblemPattern(ClubEmblem_home);
            emblem_BatInning2.SetEmblemPattern(ClubEmblem_away);
        }
        else
        {
            clubName_BatInning1_Text.text = matchData_awayClub.Name;
            clubName_BatInning2_Text.text = matchData_homeClub.Name;

            emblem_BatInning1.SetEmblemPattern(ClubEmblem_away);
            emblem_BatInning2.SetEmblemPattern(ClubEmblem_home);
        }

        // Each stored entry goes through the same AddHighlight routing, with the report itself
        // passed as the provider used to look up players.
        var count = matchReportData.hilightData.Count;
        var i = 0;
        for (; i < count; i++)
        {
            this.AddHighlight(matchReportData, matchReportData.hilightData[i]);
        }
    }

    /// <summary>
    /// Sets only the two club headers for a live match, using the same batting-order rule as
    /// PopulateData. It leaves the scroll positions, the snapping switch and the node lists
    /// untouched, so live balls are then added through AddHighlight with LiveBallData.
    /// </summary>
    public void PopulateLiveHeaderAndTilte(LiveMatchData liveMatchData)
    {
        ClubData ClubData_homeClub = liveMatchData.HomeTeam.Club;
        ClubData ClubData_awayClub = liveMatchData.AwayTeam.Club;

        ClubEmblemData ClubEmblem_home;
        ClubData_homeClub.Emblems.TryGetValue(ClubData_homeClub.ActiveEmblemID, out ClubEmblem_home);

        ClubEmblemData ClubEmblem_away;
        ClubData_awayClub.Emblems.TryGetValue(ClubData_awayClub.ActiveEmblemID, out ClubEmblem_away);

        bool isHomeBatFirst = liveMatchData.HomeBatFirst;
        if (isHomeBatFirst)
        {
            clubName_BatInning1_Text.text = ClubData_homeClub.Name;
            clubName_BatInning2_Text.text = ClubData_awayClub.Name;
            emblem_BatInning1.SetEmblemPattern(ClubEmblem_home);
            emblem_BatInning2.SetEmblemPattern(ClubEmblem_away);
        }
        else
        {
            clubName_BatInning1_Text.text = ClubData_awayClub.Name;
            clubName_BatInning2_Text.text = ClubData_homeClub.Name;
            emblem_BatInning1.SetEmblemPattern(ClubEmblem_away);
            emblem_BatInning2.SetEmblemPattern(ClubEmblem_home);
        }
    }

    /// <summary>
    /// Fills both columns with fixed sample nodes covering each event kind, using literal names
    /// instead of player data. Each node is created, fetched back by its returned index and then
    /// given an event. The last node of each inning is flagged as an end node.
    /// </summary>
    public void TestData()
    {
        int createdIndex = 0;

        #region Fisrt Inning
        // Highlights test
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(true, 3, 1);
        this.GetReportNodesFirstInning(createdIndex).AddEventNodeInjury("name", "lastName");
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(true, 5, 2);
        this.GetReportNodesFirstInning(createdIndex).AddEventNodeSubstitution("name", "lastName", 10, null);
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(true, 10, 6);
        this.GetReportNodesFirstInning(createdIndex).AddEventNodeGetScore("name", "lastName", 4, HighlightEventNode.ACHIEVED.NONE);
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(true, 13, 1);
        this.GetReportNodesFirstInning(createdIndex).AddEventNodeGetScore("name", "lastName", 3, HighlightEventNode.ACHIEVED.FIFTY);
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(true, 14, 1);
        this.GetReportNodesFirstInning(createdIndex).AddEventNodeGetScore("name", "lastName", 6, HighlightEventNode.ACHIEVED.CENTURY);
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(true, 14, 1, true);
        this.GetReportNodesFirstInning(createdIndex).AddEventNodeWicketDown_caseBowledOut("name", "lastName",
            "b1", "b2");
        #endregion

        #region Second Inning
        // Highlights test
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(false, 2, 1);
        this.GetReportNodesSecondInning(createdIndex).AddEventNodeWicketDown_caseBowler("name", "lastName",
            "b1", "b2");
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(false, 5, 3);
        // One node can hold several events; this one gets an injury, a substitution and a run out.
        this.GetReportNodesSecondInning(createdIndex).AddEventNodeInjury("name", "lastName");
        this.GetReportNodesSecondInning(createdIndex).AddEventNodeSubstitution("name", "lastName", 9, null);
        this.GetReportNodesSecondInning(createdIndex).AddEventNodeWicketDown_caseRunOut("name", "lastName",
            "r1", "r2");
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(false, 6, 1);
        this.GetReportNodesSecondInning(createdIndex).AddEventNodeWicketDown_caseLegBeforeWicket("name", "lastName",
            "b1", "b2");
        //---------------------------------------
        createdIndex = this.CreateHighlightsNodeGetAndIndex(false, 10, 6, true);
        this.GetReportNodesSecondInning(createdIndex).AddEventNodeWicketDown_caseStumpedOut("name", "lastName",
            "st1", "st2", "b1", "b2");
        #endregion
    }

    /// <summary>
    /// Returns the inning 1 node at index i, or null when i is at or beyond the list count. A
    /// negative i is not checked and makes the list indexer throw.
    /// </summary>
    public ReportHighlightsNode GetReportNodesFirstInning(int i)
    {
        if (i < reportHighlightsFirstInningNodes.Count)
        {
            return reportHighlightsFirstInningNodes[i];
        }

        return null;
    }

    /// <summary>
    /// Same bounds rule as GetReportNodesFirstInning, applied to the inning 2 list.
    /// </summary>
    public ReportHighlightsNode GetReportNodesSecondInning(int i)
    {
        if (i < reportHighlightsSecondInningNodes.Count)
        {
            return reportHighlightsSecondInningNodes[i];
        }

        return null;
    }

    /// <summary>
    /// Clones the prefab under the chosen inning's content, sets its over, ball and end-node flag,
    /// appends it and returns its index. The clone is a new object just appended, so IndexOf finds
    /// it in the last position; for example, with three nodes already listed it returns 3.
    /// </summary>
    public int CreateHighlightsNodeGetAndIndex(bool isFirstInning, int over, int ball, bool isEndNode = false)
    {
        if (isFirstInning)
        {
            var nodeObj = Instantiate(reportHighlightsNode, Inning1Content.transform);
            nodeObj.SetData(over, ball, isEndNode);
            reportHighlightsFirstInningNodes.Add(nodeObj);
            return reportHighlightsFirstInningNodes.IndexOf(nodeObj);
        }
        else
        {
            var nodeObj = Instantiate(reportHighlightsNode, Inning2Content.transform);
            nodeObj.SetData(over, ball, isEndNode);
            reportHighlightsSecondInningNodes.Add(nodeObj);
            return reportHighlightsSecondInningNodes.IndexOf(nodeObj);
        }
    }

    /// <summary>
    /// Same creation steps as CreateHighlightsNodeGetAndIndex, but returns the node itself instead
    /// of an index.
    /// </summary>
    public ReportHighlightsNode CreateHighlightsNode(bool isFirstInning, int over, int ball, bool isEndNode = false)
    {
        if (isFirstInning)
        {
            var nodeObj = Instantiate(reportHighlightsNode, Inning1Content.transform);
            nodeObj.SetData(over, ball, isEndNode);
            reportHighlightsFirstInningNodes.Add(nodeObj);
            return nodeObj;
        }
        else
        {
            var nodeObj = Instantiate(reportHighlightsNode, Inning2Content.transform);
            nodeObj.SetData(over, ball, isEndNode);
            reportHighlightsSecondInningNodes.Add(nodeObj);
            return nodeObj;
        }
    }

    /// <summary>
    /// Destroys each node's GameObject in both lists and then empties the lists. Unity's Destroy
    /// takes effect at the end of the frame, so the objects can exist briefly, but the lists are
    /// already empty and new indices start again at zero.
    /// </summary>
    public void ClearAllHighlightsNodes()
    {
        reportHighlightsFirstInningNodes.ForEach(delegate (ReportHighlightsNode child)
        {
            Destroy(child.gameObject);
        });
        reportHighlightsFirstInningNodes.Clear();

        reportHighlightsSecondInningNodes.ForEach(delegate (ReportHighlightsNode child)
        {
            Destroy(child.gameObject);
        });
        reportHighlightsSecondInningNodes.Clear();
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Wires up the info toggle and shows the panel closed, with the off sprite.
        infoButton.onClick.AddListener(OnClickInfoButton);
        isShowInfo = false;
        this.infoRect.gameObject.SetActive(isShowInfo);
        this.SetSpriteInfoButton(false);

        // When user drag the scrollbar we will lock it from snapping bottom.
        firstInningScrollRect.onValueChanged.AddListener(OnValueChangedInning1);
        secondInningScrollRect.onValueChanged.AddListener(OnValueChangedInning2);

        // A drag start clears that inning's snapping flag and reaching the bottom sets it again.
        // This lets the user read older events without being pulled down, and follow new events
        // again by scrolling to the end.
        firstInningScrollRect.onBeginDragCallback += OnBeginDragInning1;
        secondInningScrollRect.onBeginDragCallback += OnBeginDragInning2;
    }

    /// <summary>
    /// values.y is the normalized vertical position, with 0 at the bottom. A value of 0 or less
    /// re-enables snapping for inning 1; higher values leave the flag unchanged, so only a drag
    /// turns it off.
    /// </summary>
    private void OnValueChangedInning1(Vector2 values)
    {
        // if normalizedPosition.y is 0 reach bottom scroll
        if (values.y <= 0f)
        {
            isSnappingBottomWhenAddHighlightInning1 = true;
        }
    }

    /// <summary>
    /// Any drag on the inning 1 list stops Update from pinning that list to the bottom.
    /// </summary>
    private void OnBeginDragInning1(PointerEventData pointerEventData)
    {
        isSnappingBottomWhenAddHighlightInning1 = false;
    }

    private void OnValueChangedInning2(Vector2 values)
    {
        // if normalizedPosition.y is 0 reach bottom scroll
        if (values.y <= 0f)
        {
            isSnappingBottomWhenAddHighlightInning2 = true;
        }
    }

    private void OnBeginDragInning2(PointerEventData pointerEventData)
    {
        isSnappingBottomWhenAddHighlightInning2 = false;
    }

    /// <summary>
    /// Runs on every activation, including the first, which Unity calls before Start. The info
    /// panel is reset to closed, with the off sprite, without animation.
    /// </summary>
    private void OnEnable()
    {
        // Reset Info Group
        isShowInfo = false;
        this.infoRect.gameObject.SetActive(isShowInfo);
        this.SetSpriteInfoButton(false);

        // While snapping is allowed, both flags are set and the views jump to the bottom so live
        // highlights appear at the visible end. Once PopulateData has disabled snapping, the views
        // open at the top.
        if (isAllowedSnappingBottom)
        {
            // First time go into the scene, content haven't bound with any data.
            isSnappingBottomWhenAddHighlightInning1 = true;
            isSnappingBottomWhenAddHighlightInning2 = true;

            //Snap to bottom immediately
            firstInningScrollRect.verticalNormalizedPosition = 0.0f;
            secondInningScrollRect.verticalNormalizedPosition = 0.0f;
        }
        else
        {
            //Always snaptop when not allowed snapping bottom.
            firstInningScrollRect.verticalNormalizedPosition = 1f;
            secondInningScrollRect.verticalNormalizedPosition = 1f;
        }
    }

    /// <summary>
    /// Creates a node in the column for highlightData.inning at its over and ball, then fetches it
    /// back by inning and index. Any inning other than firstInning goes to the second column.
    /// </summary>
    private ReportHighlightsNode CreateHighlightAndGetReportNode(IMatchReportDataProvider highlightProvider, HilightNodeData highlightData)
    {
        int highlightNodeIndex = this.CreateHighlightsNodeGetAndIndex((highlightData.inning == firstInning),
            highlightData.over, highlightData.ball);
        return this.GetReportHighlightNode(highlightData.inning, highlightNodeIndex);
    }

    /// <summary>
    /// Live counterpart: inning, over and ball come from the ball's timeline instead of a stored
    /// entry.
    /// </summary>
    private ReportHighlightsNode CreateHighlightAndGetReportNode(MatchTimeLine timeline, LiveActionData liveAction)
    {
        int highlightNodeIndex = this.CreateHighlightsNodeGetAndIndex((timeline.Inning == firstInning),
            timeline.Over, timeline.Ball);

        return this.GetReportHighlightNode(timeline.Inning, highlightNodeIndex);
    }

    /// <summary>
    /// Chooses the list with the same inning test used at creation, so a node created for inning 3,
    /// for example, is looked up in the second list, where it was placed.
    /// </summary>
    private ReportHighlightsNode GetReportHighlightNode(int inning, int highlightNodeIndex)
    {
        if (inning == firstInning)
        {
            return this.GetReportNodesFirstInning(highlightNodeIndex);
        }
        else
        {
            return this.GetReportNodesSecondInning(highlightNodeIndex);
        }
    }

    #region HightlightData
    /// <summary>
    /// Maps the stored {achieved} token to a milestone. A missing key gives NONE with no log. An
    /// unknown token gives NONE and logs an error, and the score node is still added.
    /// </summary>
    private HighlightEventNode.ACHIEVED GetAchievedEventType(HilightNodeData highlightData)
    {
        string achievedValue;
        var isHaveAchieved = highlightData.additionalActors.TryGetValue("{achieved}", out achievedValue);
        if (!isHaveAchieved)
        {
            return HighlightEventNode.ACHIEVED.NONE;
        }

        switch (achievedValue)
        {
            case "{thirty}": return HighlightEventNode.ACHIEVED.THIRTY;
            case "{fifty}": return HighlightEventNode.ACHIEVED.FIFTY;
            case "{century}": return HighlightEventNode.ACHIEVED.CENTURY;
            default:
                Debug.LogError("MatchReportHighlights: unidentified achievedValue: " + achievedValue);
                return HighlightEventNode.ACHIEVED.NONE;
        }
    }

    /// <summary>
    /// Live version of the milestone mapping. Here a null or empty value counts as no milestone,
    /// while the stored version treats a present but empty value as an unknown token and logs it.
    /// </summary>
    private HighlightEventNode.ACHIEVED GetAchievedEventType(LiveActionData liveAction)
    {
        string achievedValue = liveAction.GetTextParam("{achieved}");
        if (string.IsNullOrEmpty(achievedValue))
        {
            return HighlightEventNode.ACHIEVED.NONE;
        }

        switch (achievedValue)
        {
            case "{thirty}": return HighlightEventNode.ACHIEVED.THIRTY;
            case "{fifty}": return HighlightEventNode.ACHIEVED.FIFTY;
            case "{century}": return HighlightEventNode.ACHIEVED.CENTURY;
            default:
                Debug.LogError("MatchReportHighlights: unidentified achievedValue: " + achievedValue);
                return HighlightEventNode.ACHIEVED.NONE;
        }
    }

    // Add Highlight OUT
    private void AddOutReasonHighlight(IMatchReportDataProvider highlightProvider, LiveBallData liveBall, LiveActionData liveAction)
    {
        // Builds a wicket node from a live action. The out actor and out maker come from {actor}
        // and {outMaker}. The bowler is read only for dismissals other than a run out; for a run
        // out it stays null, and AddEventNodeOutReason does not use it in that case.
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(liveBall.Timeline, liveAction);
        Guid outActorGuid = liveAction.GetIDParam("{actor}");
        Guid outMakerGuid = liveAction.GetIDParam("{outMaker}");
        Guid bowlerGuid = System.Guid.Empty;

        PlayerData outActor = MatchDataManager.Instance.GetPlayerFromID(outActorGuid, highlightProvider);
        PlayerData outMaker = MatchDataManager.Instance.GetPlayerFromID(outMakerGuid, highlightProvider);
        PlayerData bowler = null;

        if (liveAction.EventID != MatchRecordEvent.Event.BATSMAN_OUT_RUN)
        {
            bowlerGuid = liveAction.GetIDParam("{bowler}");
            bowler = MatchDataManager.Instance.GetPlayerFromID(bowlerGuid, highlightProvider);
        }

        AddEventNodeOutReason(reportNode, liveAction.EventID, outActor, outMaker, bowler);
    }

    /// <summary>
    /// Stored version of the wicket highlight. The dismissed player is mainActor, and the other
    /// players are parsed from strings in additionalActors. The indexer needs {outMaker}, plus
    /// {bowler} unless the dismissal is a run out, and new Guid needs valid GUID text. Otherwise
    /// this throws after the node has been created but before any event is added to it.
    /// </summary>
    private void AddOutReasonHighlight(IMatchReportDataProvider highlightProvider, HilightNodeData highlightData)
    {
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(highlightProvider, highlightData);
        Guid outActorGuid = highlightData.mainActor;
        Guid outMakerGuid = new Guid(highlightData.additionalActors["{outMaker}"]);
        Guid bowlerGuid = System.Guid.Empty;

        PlayerData outActor = MatchDataManager.Instance.GetPlayerFromID(outActorGuid, highlightProvider);
        PlayerData outMaker = MatchDataManager.Instance.GetPlayerFromID(outMakerGuid, highlightProvider);
        PlayerData bowler = null;

        if (highlightData.eventType != MatchRecordEvent.Event.BATSMAN_OUT_RUN)
        {
            bowlerGuid = new System.Guid(highlightData.additionalActors["{bowler}"]);
            bowler = MatchDataManager.Instance.GetPlayerFromID(bowlerGuid, highlightProvider);
        }

        AddEventNodeOutReason(reportNode, highlightData.eventType, outActor, outMaker, bowler);
    }

    /// <summary>
    /// Adds the wicket event that matches the dismissal type. Bowled and leg-before use the out
    /// actor and bowler; caught and stumped use all three players; run out uses the out actor and
    /// out maker. Any other event type logs an error and leaves the node without an event.
    /// </summary>
    private void AddEventNodeOutReason(ReportHighlightsNode reportNode, MatchRecordEvent.Event eventType, PlayerData outActor, PlayerData outMaker, PlayerData bowler)
    {
        switch (eventType)
        {
            case MatchRecordEvent.Event.BATSMAN_OUT_BOWL:
                reportNode.AddEventNodeWicketDown_caseBowledOut(outActor.FirstName, outActor.LastName,
                    bowler.FirstName, bowler.LastName);
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT:
                reportNode.AddEventNodeWicketDown_caseCatchOut(outActor.FirstName, outActor.LastName,
                    outMaker.FirstName, outMaker.LastName, bowler.FirstName, bowler.LastName);
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_STUMPED:
                reportNode.AddEventNodeWicketDown_caseStumpedOut(outActor.FirstName, outActor.LastName,
                    outMaker.FirstName, outMaker.LastName, bowler.FirstName, bowler.LastName);
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_RUN:
                reportNode.AddEventNodeWicketDown_caseRunOut(outActor.FirstName, outActor.LastName,
                    outMaker.FirstName, outMaker.LastName);
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_LBW:
                reportNode.AddEventNodeWicketDown_caseLegBeforeWicket(outActor.FirstName, outActor.LastName,
                    bowler.FirstName, bowler.LastName);
                break;
            default:
                Debug.LogError("MatchReportHighlights: unidentified out reason highlight MatchReportHighlights.Event." + eventType);
                break;
        }
    }

    // Add Highlight Score 4 6
    private void AddGetScoreHighlight(IMatchReportDataProvider highlightProvider, LiveBallData liveBall, LiveActionData liveAction)
    {
        // Live score highlight. Runs come from the {score} number parameter and the milestone from
        // {achieved}, so a one-to-three-run action with a milestone is shown with its own {score}
        // value.
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(liveBall.Timeline, liveAction);
        Guid actorGuid = liveAction.GetIDParam("{actor}");
        PlayerData actor = MatchDataManager.Instance.GetPlayerFromID(actorGuid, highlightProvider);
        HighlightEventNode.ACHIEVED achievedEvent = this.GetAchievedEventType(liveAction);
        int score = liveAction.GetNumberParam("{score}");

        reportNode.AddEventNodeGetScore(actor.FirstName, actor.LastName, score, achievedEvent);
    }

    /// <summary>
    /// Stored score highlight: runs come from highlightData.score and the player from mainActor.
    /// </summary>
    private void AddGetScoreHighlight(IMatchReportDataProvider highlightProvider, HilightNodeData highlightData)
    {
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(highlightProvider, highlightData);
        var actorGuid = highlightData.mainActor;
        PlayerData actor = MatchDataManager.Instance.GetPlayerFromID(actorGuid, highlightProvider);
        var achievedEvent = this.GetAchievedEventType(highlightData);

        reportNode.AddEventNodeGetScore(actor.FirstName, actor.LastName, highlightData.score, achievedEvent);
    }

    // Add Highlight Injury
    private void AddInjuryHighlight(IMatchReportDataProvider highlightProvider, LiveBallData liveBall, LiveActionData liveAction)
    {
        // Injury highlight for the player in the action's {actor} parameter, placed at the ball's
        // over and ball.
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(liveBall.Timeline, liveAction);
        Guid actorGuid = liveAction.GetIDParam("{actor}");
        PlayerData actor = MatchDataManager.Instance.GetPlayerFromID(actorGuid, highlightProvider);

        reportNode.AddEventNodeInjury(actor.FirstName, actor.LastName);
    }

    /// <summary>
    /// Stored injury highlight; the injured player is mainActor.
    /// </summary>
    private void AddInjuryHighlight(IMatchReportDataProvider highlightProvider, HilightNodeData highlightData)
    {
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(highlightProvider, highlightData);
        var actorGuid = highlightData.mainActor;
        PlayerData actor = MatchDataManager.Instance.GetPlayerFromID(actorGuid, highlightProvider);

        reportNode.AddEventNodeInjury(actor.FirstName, actor.LastName);
    }

    // Add Substitution
    private void AddSubstitutionHighlight(IMatchReportDataProvider highlightProvider, LiveBallData liveBall, LiveActionData liveAction)
    {
        // Substitution highlight for the incoming player named by {playerIn}. The home squad is
        // searched first and then the away squad, and team ends up as the last squad searched.
        // That team's club supplies the jersey.
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(liveBall.Timeline, liveAction);
        Guid actorGuid = liveAction.GetIDParam("{playerIn}");
        PlayerData actor = null;
        ClubJerseyData jersey = null;

        TeamData team = highlightProvider.GetHomeTeam();
        actor = team.Squad.GetPlayerData(actorGuid);

        if (actor == null)
        {
            team = highlightProvider.GetAwayTeam();
            actor = team.Squad.GetPlayerData(actorGuid);
        }

        //Get jersey swatch and color
        string activeJerseyID = team.Club.ActiveJersey;
        // A null or empty active jersey ID skips the lookup and leaves jersey null. A non-empty ID
        // missing from Jerseys also leaves it null through TryGetValue, and a null jersey is
        // passed on.
        if (!string.IsNullOrEmpty(activeJerseyID))
        {
            team.Club.Jerseys.TryGetValue(activeJerseyID, out jersey);
        }

        reportNode.AddEventNodeSubstitution(actor.FirstName, actor.LastName, actor.ShirtNumber, jersey);
    }

    /// <summary>
    /// Stored substitution: the incoming player's GUID is parsed from the {playerIn} string, which
    /// the indexer requires to be present. The squad search and jersey rule are the same as in the
    /// live version.
    /// </summary>
    private void AddSubstitutionHighlight(IMatchReportDataProvider highlightProvider, HilightNodeData highlightData)
    {
        ReportHighlightsNode reportNode = CreateHighlightAndGetReportNode(highlightProvider, highlightData);
        Guid actorGuid = new Guid(highlightData.additionalActors["{playerIn}"]);
        PlayerData actor = null;
        ClubJerseyData jersey = null;

        TeamData team = highlightProvider.GetHomeTeam();
        actor = team.Squad.GetPlayerData(actorGuid);

        if (actor == null)
        {
            team = highlightProvider.GetAwayTeam();
            actor = team.Squad.GetPlayerData(actorGuid);
        }

        //Get jersey swatch and color
        string activeJerseyID = team.Club.ActiveJersey;
        if (!string.IsNullOrEmpty(activeJerseyID))
        {
            team.Club.Jerseys.TryGetValue(activeJerseyID, out jersey);
        }

        reportNode.AddEventNodeSubstitution(actor.FirstName, actor.LastName, actor.ShirtNumber, jersey);
    }

    /// <summary>
    /// Adds the highlights of one live ball by creating a new node for each qualifying action, so
    /// one ball can yield several nodes with the same over and ball. Wickets and fours or sixes end
    /// the handling of that action. Any other action still reaches the injury and substitution
    /// checks.
    /// </summary>
    public void AddHighlight(IMatchReportDataProvider highlightProvider, LiveBallData liveBall)
    {
        foreach (var liveAction in liveBall.Actions)
        {
            var liveEventID = liveAction.EventID;
            if (MatchDataManager.IsMatchOutReasonEvent(liveEventID))
            {
                this.AddOutReasonHighlight(highlightProvider, liveBall, liveAction);
                continue;
            }
            else if (MatchDataManager.IsMatchScore4Or6Event(liveEventID))
            {
                this.AddGetScoreHighlight(highlightProvider, liveBall, liveAction);
                continue;
            }
            else if (MatchDataManager.IsMatchDo1To3RunEvent(liveEventID))
            {
                // An ordinary one-to-three-run action becomes a score highlight only when it
                // carries a non-empty {achieved} text.
                string achievedValue = liveAction.GetTextParam("{achieved}");
                if (!string.IsNullOrEmpty(achievedValue))
                {
                    this.AddGetScoreHighlight(highlightProvider, liveBall, liveAction);
                }
            }

            // Injury and substitution are tested apart from the scoring chain. PLAYER_OUT produces
            // the substitution node, and the incoming player is read from the action.
            if (MatchDataManager.IsMatchInjuryReasonEvent(liveEventID))
            {
                this.AddInjuryHighlight(highlightProvider, liveBall, liveAction);
            }
            else if (liveEventID == MatchRecordEvent.Event.PLAYER_OUT)
            {
                this.AddSubstitutionHighlight(highlightProvider, liveBall, liveAction);
            }
        }
    }

    /// <summary>
    /// Stored counterpart of the live routing, with the same order and fall-through. Here the
    /// milestone check only asks whether {achieved} exists, so an empty value still adds a score
    /// node, and GetAchievedEventType then logs it as unidentified.
    /// </summary>
    public void AddHighlight(IMatchReportDataProvider highlightProvider, HilightNodeData highlightData)
    {
        if (MatchDataManager.IsMatchOutReasonEvent(highlightData.eventType))
        {
            this.AddOutReasonHighlight(highlightProvider, highlightData);
            return;
        }
        else if (MatchDataManager.IsMatchScore4Or6Event(highlightData.eventType))
        {
            this.AddGetScoreHighlight(highlightProvider, highlightData);
            return;
        }
        else if (MatchDataManager.IsMatchDo1To3RunEvent(highlightData.eventType))
        {
            var isAchieved = highlightData.additionalActors.ContainsKey("{achieved}");
            if (isAchieved)
            {
                this.AddGetScoreHighlight(highlightProvider, highlightData);
            }
        }
        if (MatchDataManager.IsMatchInjuryReasonEvent(highlightData.eventType))
        {
            this.AddInjuryHighlight(highlightProvider, highlightData);
        }
        else if (highlightData.eventType == MatchRecordEvent.Event.PLAYER_OUT)
        {
            this.AddSubstitutionHighlight(highlightProvider, highlightData);
        }
    }
    #endregion

    // Update is called once per frame
    private void Update()
    {
        // Runs every frame and does nothing once PopulateData has disabled snapping.
        if (!isAllowedSnappingBottom)
        {
            return;
        }

        //Highlight added. Snap to bottom
        if (isSnappingBottomWhenAddHighlightInning1 && firstInningScrollRect.verticalNormalizedPosition > 0f)
        {
            // Setting 0 whenever the position has risen above 0 means that if added nodes move a
            // flagged list off the bottom, it is pulled back on the next frame.
            firstInningScrollRect.verticalNormalizedPosition = 0f;
        }
        if (isSnappingBottomWhenAddHighlightInning2 && secondInningScrollRect.verticalNormalizedPosition > 0f)
        {
            secondInningScrollRect.verticalNormalizedPosition = 0f;
        }
    }

    #region On Info Button Toggle open/close
    /// <summary>
    /// Opens or closes the info panel according to isShowInfo. The button is disabled for the whole
    /// tween and isShowInfo changes only at the end, so a second click cannot start the opposite
    /// tween partway through.
    /// </summary>
    private void OnClickInfoButton()
    {
        if (isShowInfo)
        {
            this.AnimStartCloseInfo();
        }
        else
        {
            this.AnimStartOpenInfo();
        }
    }

    /// <summary>
    /// Shows the on sprite while the panel is open and the off sprite while it is closed.
    /// </summary>
    private void SetSpriteInfoButton(bool isOn)
    {
        if (isOn)
        {
            infoButton.image.sprite = infobuttonOn_sprite;
        }
        else
        {
            infoButton.image.sprite = infobuttonOff_sprite;
        }
    }

    #region Animations Open/Close infomation box
    /// <summary>
    /// Starts the open tween from an active, transparent, collapsed panel. iTween runs a value from
    /// 0 to 1 over 0.3 seconds, calling AnimPlayShowInfoPopup on each update and AnimEndOpenInfo at
    /// the end, both by method name on this GameObject, so those methods must keep these names.
    /// </summary>
    private void AnimStartOpenInfo()
    {
        this.infoRect.gameObject.SetActive(true);
        this.infoCanvas.alpha = 0f;
        infoButton.interactable = false;
        this.infoRect.sizeDelta = infoGroup_initsize;

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 0.3f,
            "easetype", "linear",
            "onupdate", "AnimPlayShowInfoPopup",
            "oncomplete", "AnimEndOpenInfo",
            "oncompletetarget", this.gameObject
            ));
    }

    /// <summary>
    /// Sets the final size and alpha directly rather than relying on the last update step, then
    /// re-enables the button and marks the panel open.
    /// </summary>
    private void AnimEndOpenInfo()
    {
        this.infoRect.sizeDelta = infoGroup_endsize;
        this.infoCanvas.alpha = 1f;
        infoButton.interactable = true;
        isShowInfo = true;
        this.SetSpriteInfoButton(true);
    }

    /// <summary>
    /// Reverse of the open tween: the value runs from 1 to 0, so the panel fades out first, then
    /// shrinks, and AnimEndCloseInfo then hides it.
    /// </summary>
    private void AnimStartCloseInfo()
    {
        this.infoRect.gameObject.SetActive(true);
        this.infoCanvas.alpha = 1f;
        infoButton.interactable = false;
        this.infoRect.sizeDelta = infoGroup_endsize;

        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.3f,
            "easetype", "linear",
            "onupdate", "AnimPlayShowInfoPopup",
            "oncomplete", "AnimEndCloseInfo",
            "oncompletetarget", this.gameObject
            ));
    }

    /// <summary>
    /// Restores the collapsed size, deactivates the panel and marks it closed. The panel stays
    /// active during the close tween so that the fade is visible.
    /// </summary>
    private void AnimEndCloseInfo()
    {
        this.infoRect.sizeDelta = infoGroup_initsize;
        this.infoRect.gameObject.SetActive(false);
        this.infoCanvas.alpha = 0f;
        infoButton.interactable = true;
        isShowInfo = false;
        this.SetSpriteInfoButton(false);
    }

    /// <summary>
    /// Two-phase step for a tween value from 0 to 1. In the lower half the panel is invisible and
    /// its size moves from collapsed to expanded at twice the rate. In the upper half the size
    /// stays expanded and alpha rises from 0 to 1. For example, 0.25 gives half the size change and
    /// alpha 0, 0.5 gives full size and alpha 0, and 0.75 gives full size and alpha 0.5.
    /// </summary>
    private void AnimPlayShowInfoPopup(float alpha)
    {
        if (alpha > 0.5f)
        {
            this.infoCanvas.alpha = (alpha - 0.5f) * 2f;
            this.infoRect.sizeDelta = infoGroup_initsize + (infoGroup_endsize - infoGroup_initsize);
        }
        else
        {
            this.infoCanvas.alpha = 0f;
            this.infoRect.sizeDelta = infoGroup_initsize + (infoGroup_endsize - infoGroup_initsize) * alpha * 2f;
        }
    }
    #endregion
    #endregion
}
