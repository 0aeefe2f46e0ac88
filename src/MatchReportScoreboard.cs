/*
 * Builds a scrollable scoreboard for a two-innings match report by cloning row prefabs under a
 * content RectTransform. PopulateData works out which side batted first and resolves, for each
 * innings, the batting team, the other team and the batting team's stats through
 * GetTeamDataAndStats. PopulateEachInning then emits an inning header, one player row per squad
 * batter and a summary row. Each player row's status comes from balls faced and the recorded out
 * event, and dismissals go through PopulatePlayerThatHasOutReason, which parses the event's actor
 * string into the dismissing players. Every Create* method records its row in scoreboardNodes,
 * adds the row's height to the running height and resizes content, and ClearAllScoreboardNodes
 * undoes all three.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class MatchReportScoreboard : MonoBehaviour
{
    [Header("NodeContents")]
    [SerializeField] private RectTransform content;
    /// <summary>
    /// Running sum of GetHeight over every row created since the last ClearAllScoreboardNodes. It
    /// is written into content's height after each row, so it has to stay in step with
    /// scoreboardNodes.
    /// </summary>
    [SerializeField] private float height;

    /// <summary>
    /// Rows made by the Create* methods, in creation order. This list is what
    /// ClearAllScoreboardNodes walks to destroy rows.
    /// </summary>
    [Header("Nodes")]
    [SerializeField] private List<ScoreboardNode> scoreboardNodes;

    /// <summary>
    /// Prefabs cloned under content: the inning header, the player row used for every batter
    /// status, and the per-innings summary.
    /// </summary>
    [Header("InstanceNode")]
    [SerializeField] private ScoreboardInningNode scoreboardInningNode;
    [SerializeField] private ScoreboardPlayerNode scoreboardPlayerNode;
    [SerializeField] private ScoreboardSummaryNode scoreboardSummaryNode;

    /// <summary>
    /// Appends two innings after whatever rows already exist; it neither clears nodes nor resets
    /// height, so repopulating needs ClearAllScoreboardNodes first. Innings one uses the side
    /// IsHomeTeamBatting reports for inning 1. For example, if away bats first, innings one shows
    /// awayTeam with awayStats and homeTeam as opponent, and innings two shows the reverse.
    /// </summary>
    public void PopulateData(MatchReportData matchReportData)
    {
        int inning_one = 1;
        int inning_two = 2;

        bool homeBatsFirst = matchReportData.IsHomeTeamBatting(inning: inning_one);

        // inning one
        GetTeamDataAndStats(isHome: homeBatsFirst, matchReportData,
            out TeamData playerTeam_innning_one, out TeamData opponentTeam_inning_one, out LiveStats.TeamStats playerTeamStats_innning_one);

        PopulateEachInning(inning: inning_one, playerTeam_innning_one, opponentTeam_inning_one, playerTeamStats_innning_one);

        // Negating homeBatsFirst makes innings two the other side, rather than asking
        // IsHomeTeamBatting about inning 2.
        GetTeamDataAndStats(isHome: !homeBatsFirst, matchReportData,
            out TeamData playerTeam_innning_two, out TeamData opponentTeam_inning_two, out LiveStats.TeamStats playerTeamStats_innning_two);


        // inning two
        PopulateEachInning(inning: inning_two, playerTeam_innning_two, opponentTeam_inning_two, playerTeamStats_innning_two);
    }

    /// <summary>
    /// Maps one side to its batting team, the other team and the batting team's stats: true gives
    /// homeTeam, awayTeam, homeStats; false gives awayTeam, homeTeam, awayStats. The stats always
    /// belong to playerTeam.
    /// </summary>
    private void GetTeamDataAndStats(bool isHome, MatchReportData matchReportData,
     out TeamData playerTeam, out TeamData opponentTeam, out LiveStats.TeamStats stats)
    {
        if (isHome)
        {
            playerTeam = matchReportData.homeTeam;
            opponentTeam = matchReportData.awayTeam;
            stats = matchReportData.homeStats;
        }
        else
        {
            playerTeam = matchReportData.awayTeam;
            opponentTeam = matchReportData.homeTeam;
            stats = matchReportData.awayStats;
        }
    }

    /// <summary>
    /// Splits dataStr on '|' and reads the two Guids after the first segment, in an order set by
    /// the event. Bowled, stumped and LBW store bowler then out-maker, while caught and run out
    /// store out-maker then bowler. Both players are looked up in opponentTeam's squad. For any
    /// other event an error is logged, both ids stay Guid.Empty, and both outputs stay null. The
    /// Guid constructor throws on a segment that is not a valid Guid, and fewer than three segments
    /// throws on indexing.
    /// </summary>
    private void GetOutMakerAndBowlerFromDataString(string dataStr, MatchRecordEvent.Event matchEvent, TeamData playerTeam, TeamData opponentTeam, out PlayerData outMaker, out PlayerData bowler)
    {
        outMaker = null;
        bowler = null;

        string[] data = dataStr.Split('|');
        Guid id0 = new Guid(data[0]);
        // new Guid() is Guid.Empty, which the checks below read as "no id parsed".
        Guid bowlerId = new Guid();
        Guid outMakerId = new Guid();

        if (matchEvent == MatchRecordEvent.Event.BATSMAN_OUT_BOWL || matchEvent == MatchRecordEvent.Event.BATSMAN_OUT_STUMPED || matchEvent == MatchRecordEvent.Event.BATSMAN_OUT_LBW)
        {
            bowlerId = new Guid(data[1]);
            outMakerId = new Guid(data[2]);
        }
        else if (matchEvent == MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT || matchEvent == MatchRecordEvent.Event.BATSMAN_OUT_RUN)
        {
            outMakerId = new Guid(data[1]);
            bowlerId = new Guid(data[2]);
        }
        else
        {
            Debug.LogError($"MatchReportScoreboard: undetermined matchEvent for out reason: {matchEvent}");
        }

        // When an id was never parsed, the output is left null instead of looking up Guid.Empty.
        if (bowlerId != Guid.Empty)
        {
            bowler = opponentTeam.Squad.GetPlayerData(bowlerId);
        }

        if (outMakerId != Guid.Empty)
        {
            outMaker = opponentTeam.Squad.GetPlayerData(outMakerId);
        }
    }

    /// <summary>
    /// Builds one dismissed-batter row. Each case parses dataStr and then calls the matching
    /// Create* method with the batter's stats plus the dismissing players' names. An event with no
    /// case logs an error and adds no row, so that batter is absent from the scoreboard.
    /// </summary>
    private void PopulatePlayerThatHasOutReason(MatchRecordEvent.Event matchEvent, string dataStr,
        TeamData playerTeam, TeamData opponentTeam, PlayerData playerData, LiveStats.PlayerStats playerStats)
    {
        PlayerData outMaker = null;
        PlayerData bowler = null;

        switch (matchEvent)
        {
            case MatchRecordEvent.Event.BATSMAN_OUT_BOWL:
                GetOutMakerAndBowlerFromDataString(dataStr, matchEvent, playerTeam, opponentTeam, out outMaker, out bowler);

                // CA is cast to int for display; runs, balls, 4s and 6s all come from the batter's
                // own stats.
                CreatePlayerNode_SetStatusWicketDown_BowledOut(
                    firstName: playerData.FirstName,
                    lastName: playerData.LastName,
                    CA: (int)playerData.CA,
                    runs: playerStats.RunsScored,
                    balls: playerStats.BallBatted,
                    ball4s: playerStats.Scored4,
                    ball6s: playerStats.Scored6,
                    firstName_bowler: bowler.FirstName,
                    lastName_bowler: bowler.LastName
                );

                break;

            case MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT:
                GetOutMakerAndBowlerFromDataString(dataStr, matchEvent, playerTeam, opponentTeam, out outMaker, out bowler);

                CreatePlayerNode_SetStatusWicketDown_CatchOut(
                    firstName: playerData.FirstName,
                    lastName: playerData.LastName,
                    CA: (int)playerData.CA,
                    runs: playerStats.RunsScored,
                    balls: playerStats.BallBatted,
                    ball4s: playerStats.Scored4,
                    ball6s: playerStats.Scored6,
                    firstName_catcher: outMaker.FirstName,
                    lastName_catcher: outMaker.LastName,
                    firstName_bowler: bowler.FirstName,
                    lastName_bowler: bowler.LastName
                );
                break;

            case MatchRecordEvent.Event.BATSMAN_OUT_STUMPED:
                GetOutMakerAndBowlerFromDataString(dataStr, matchEvent, playerTeam, opponentTeam, out outMaker, out bowler);

                CreatePlayerNode_SetStatusWicketDown_StumpedOut(
                        firstName: playerData.FirstName,
                        lastName: playerData.LastName,
                        CA: (int)playerData.CA,
                        runs: playerStats.RunsScored,
                        balls: playerStats.BallBatted,
                        ball4s: playerStats.Scored4,
                        ball6s: playerStats.Scored6,
                        firstName_wicketKeeper: outMaker.FirstName,
                        lastName_wicketKeeper: outMaker.LastName,
                        firstName_bowler: bowler.FirstName,
                        lastName_bowler: bowler.LastName
                    );
                break;

            // The row's bowler-name parameters are filled from outMaker, which for a run out is
            // the id parsed first. The id parsed second is not shown on this row.
            case MatchRecordEvent.Event.BATSMAN_OUT_RUN:
                GetOutMakerAndBowlerFromDataString(dataStr, matchEvent, playerTeam, opponentTeam, out outMaker, out bowler);

                CreatePlayerNode_SetStatusWicketDown_RunOut(
                        firstName: playerData.FirstName,
                        lastName: playerData.LastName,
                        CA: (int)playerData.CA,
                        runs: playerStats.RunsScored,
                        balls: playerStats.BallBatted,
                        ball4s: playerStats.Scored4,
                        ball6s: playerStats.Scored6,
                        firstName_bowler: outMaker.FirstName,
                        lastName_bowler: outMaker.LastName
                    );
                break;

            case MatchRecordEvent.Event.BATSMAN_OUT_LBW:
                GetOutMakerAndBowlerFromDataString(dataStr, matchEvent, playerTeam, opponentTeam, out outMaker, out bowler);

                CreatePlayerNode_SetStatusWicketDown_LegBeforeWicket(
                        firstName: playerData.FirstName,
                        lastName: playerData.LastName,
                        CA: (int)playerData.CA,
                        runs: playerStats.RunsScored,
                        balls: playerStats.BallBatted,
                        ball4s: playerStats.Scored4,
                        ball6s: playerStats.Scored6,
                        firstName_bowler: bowler.FirstName,
                        lastName_bowler: bowler.LastName
                    );
                break;

            default:
                Debug.LogError($"MatchReportScoreboard: unidentified out reason MatchRecordEvent.Event.{matchEvent}");
                break;
        }
    }

    /// <summary>
    /// Emits one innings in fixed order: header, then one row per id in playerTeam.Squad.Batters in
    /// list order, then the summary. Summary totals are read from stats, not summed from the player
    /// rows. The summary's isOpponent is false only when the batting club's ID equals
    /// UserManager.Instance.ClubData.ID.
    /// </summary>
    private void PopulateEachInning(int inning, TeamData playerTeam, TeamData opponentTeam, LiveStats.TeamStats stats)
    {

        // foundEmblemData is not checked. If ActiveEmblemID is missing from Emblems, TryGetValue
        // leaves clubEmblemData at its default, and that value is passed to the header.
        bool foundEmblemData = playerTeam.Club.Emblems.TryGetValue(playerTeam.Club.ActiveEmblemID, out ClubEmblemData clubEmblemData);

        CreateInningNode(clubEmblemData, playerTeam.Club.Name, inning);

        // Row order follows the Batters list, not batting order from the stats.
        List<Guid> batterIds = playerTeam.Squad.Batters;
        int n = batterIds.Count;
        for (int i = 0; i < n; i++)
        {
            Guid pid = batterIds[i];
            PlayerData playerData = playerTeam.Squad.GetPlayerData(pid);

            // The lookup result is not checked. If pid is missing from
            // PlayersStats, playerStats is the type's default value, and if that type is a class,
            // the next line throws.
            bool foundPlayerStats = stats.PlayersStats.TryGetValue(pid, out LiveStats.PlayerStats playerStats);

            // Zero balls faced counts as did not bat only when no out reason is recorded; a run out
            // without facing a ball still shows its dismissal.
            if (playerStats.BallBatted == 0 && playerStats.OutReason.OutEvent == MatchRecordEvent.Event.UNDEFIND)
            {
                // Zero balls with no out event shows the batter as not played; the stats are still
                // passed, so runs and boundaries appear as recorded.
                CreatePlayerNode_SetStatusNotPlay(
                firstName: playerData.FirstName,
                lastName: playerData.LastName,
                CA: (int)playerData.CA,
                runs: playerStats.RunsScored,
                balls: playerStats.BallBatted,
                ball4s: playerStats.Scored4,
                ball6s: playerStats.Scored6
            );
            }
            else
            {
                // not out
                if (playerStats.OutReason.OutEvent == MatchRecordEvent.Event.UNDEFIND)
                {
                    // Reached when the batter faced at least one ball and has no out event, for
                    // example 5 balls and UNDEFIND.
                    CreatePlayerNode_SetStatusNotOut(
                    firstName: playerData.FirstName,
                    lastName: playerData.LastName,
                    CA: (int)playerData.CA,
                    runs: playerStats.RunsScored,
                    balls: playerStats.BallBatted,
                    ball4s: playerStats.Scored4,
                    ball6s: playerStats.Scored6
                );
                }
                else
                {
                    // wicket down
                    PopulatePlayerThatHasOutReason(
                        matchEvent: playerStats.OutReason.OutEvent,
                        dataStr: playerStats.OutReason.AdditionalActors,
                        playerTeam, opponentTeam, playerData, playerStats
                    );
                }
            }
        }

        // end of game
        CreateSummaryNode(extra: stats.Extras,
         over: stats.playTime.Over,
          ball: stats.playTime.Ball, score: stats.Runs,
          playerout: stats.WicketsLost,
          isOpponent: playerTeam.Club.ID == UserManager.Instance.ClubData.ID ? false : true
        );
    }

    /// <summary>
    /// Builds a sample scoreboard from fixed values. It zeroes height, adds one not-out row, then
    /// clears every tracked row including that one. It then lays out innings one with one row of
    /// every status, including the Bowler status, followed by a short innings two.
    /// </summary>
    public void TestData()
    {

        height = 0.0f;

        CreatePlayerNode_SetStatusNotOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 3,
                    runs: 12,
                    balls: 7,
                    ball4s: 2,
                    ball6s: 7
                );

        // Destroys every tracked row, including the one added just above, and resets height to 0.
        ClearAllScoreboardNodes();

        CreateInningNode(clubEmblemData: null, clubName: "Test Club", inning: 1);

        CreatePlayerNode_SetStatusWicketDown_BowledOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 9,
                    runs: 111,
                    balls: 50,
                    ball4s: 10,
                    ball6s: 12,
                    firstName_bowler: "bowler",
                    lastName_bowler: "bowler"
                );

        // PopulatePlayerThatHasOutReason has no case that creates this status.
        CreatePlayerNode_SetStatusWicketDown_Bowler(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 8,
                    runs: 111,
                    balls: 50,
                    ball4s: 10,
                    ball6s: 12,
                    firstName_bowler: "bowler",
                    lastName_bowler: "bowler"
                );

        CreatePlayerNode_SetStatusWicketDown_CatchOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 7,
                    runs: 15,
                    balls: 30,
                    ball4s: 2,
                    ball6s: 1,
                    firstName_catcher: "firstName_catcher",
                    lastName_catcher: "lastName_catcher",
                    firstName_bowler: "firstName_bowler",
                    lastName_bowler: "lastName_bowler"
                );

        CreatePlayerNode_SetStatusWicketDown_RunOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 5,
                    runs: 22,
                    balls: 15,
                    ball4s: 1,
                    ball6s: 2,
                    firstName_bowler: "bowler",
                    lastName_bowler: "bowler"
                );

        CreatePlayerNode_SetStatusWicketDown_LegBeforeWicket(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 6,
                    runs: 10,
                    balls: 5,
                    ball4s: 3,
                    ball6s: 0,
                    firstName_bowler: "bowler", lastName_bowler: "bowler"
                );

        CreatePlayerNode_SetStatusWicketDown_StumpedOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 4,
                    runs: 3,
                    balls: 3,
                    ball4s: 0,
                    ball6s: 0,
                    firstName_wicketKeeper: "firstName_wicketKeeper",
                    lastName_wicketKeeper: "lastName_wicketKeeper",
                    firstName_bowler: "firstName_bowler",
                    lastName_bowler: "lastName_bowler"
                );

        CreatePlayerNode_SetStatusNotOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 3,
                    runs: 12,
                    balls: 7,
                    ball4s: 2,
                    ball6s: 7
                );

        CreatePlayerNode_SetStatusNotPlay(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 2,
                    runs: 0,
                    balls: 0,
                    ball4s: 0,
                    ball6s: 0
                );

        // The first summary passes isOpponent false and the second passes true, so both summary
        // variants appear.
        CreateSummaryNode(extra: 4, over: 20, ball: 0, score: 192, playerout: 5, isOpponent: false);



        CreateInningNode(clubEmblemData: null, clubName: "Test Club", inning: 2);

        CreatePlayerNode_SetStatusNotOut(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 3,
                    runs: 12,
                    balls: 7,
                    ball4s: 2,
                    ball6s: 7
                );

        CreatePlayerNode_SetStatusNotPlay(
                    firstName: "firstName",
                    lastName: "LastName",
                    CA: 2,
                    runs: 0,
                    balls: 0,
                    ball4s: 0,
                    ball6s: 0
                );

        CreateSummaryNode(extra: 4, over: 18, ball: 1, score: 100, playerout: 7, isOpponent: true);
    }

    public void SetStartValue()
    {
    }

    /// <summary>
    /// Every Create* method follows the same steps: clone the prefab under content, fill it, record
    /// it, add its GetHeight to height, and set content's height to the new total. For example,
    /// rows reporting 60, 40 and 40 give content heights of 60, 100 and then 140.
    /// </summary>
    public void CreateInningNode(ClubEmblemData clubEmblemData, string clubName, int inning)
    {
        // Instantiate with content as parent appends the clone as content's last child, so
        // on-screen order matches call order.
        ScoreboardInningNode child = Instantiate(scoreboardInningNode, content);
        child.SetData(clubEmblemData, clubName, inning);

        scoreboardNodes.Add(child);
        // GetHeight is read after SetData, so the height counted is the one the filled row
        // reports.
        height += child.GetHeight();
        // Only the height changes; the x component is set to the rect's current width.
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    public void CreatePlayerNode_SetStatusNotOut(string firstName, string lastName, int CA, int runs, int balls, int ball4s, int ball6s)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_NotOut();

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// Same steps as the not-out row; only the status call differs.
    /// </summary>
    public void CreatePlayerNode_SetStatusNotPlay(string firstName, string lastName, int CA, int runs, int balls, int ball4s, int ball6s)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_NotPlay();

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// The bowler's names go only to the status call; the batter's own data is set first.
    /// </summary>
    public void CreatePlayerNode_SetStatusWicketDown_BowledOut(string firstName, string lastName, int CA,
    int runs, int balls, int ball4s, int ball6s, string firstName_bowler, string lastName_bowler)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_WicketDown_BowledOut(firstName_bowler, lastName_bowler);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// Takes the same arguments as the bowled-out row but applies the Bowler status.
    /// </summary>
    public void CreatePlayerNode_SetStatusWicketDown_Bowler(string firstName, string lastName, int CA,
    int runs, int balls, int ball4s, int ball6s, string firstName_bowler, string lastName_bowler)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_WicketDown_Bowler(firstName_bowler, lastName_bowler);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// The catcher's names precede the bowler's, both here and in the status call.
    /// </summary>
    public void CreatePlayerNode_SetStatusWicketDown_CatchOut(string firstName, string lastName, int CA,
    int runs, int balls, int ball4s, int ball6s, string firstName_catcher, string lastName_catcher, string firstName_bowler, string lastName_bowler)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_WicketDown_CatchOut(firstName_catcher, lastName_catcher, firstName_bowler, lastName_bowler);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    public void CreatePlayerNode_SetStatusWicketDown_LegBeforeWicket(string firstName, string lastName, int CA,
    int runs, int balls, int ball4s, int ball6s, string firstName_bowler, string lastName_bowler)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_WicketDown_LegBeforeWicket(firstName_bowler, lastName_bowler);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// The two names are whatever the caller supplies; PopulatePlayerThatHasOutReason supplies the
    /// out-maker's names.
    /// </summary>
    public void CreatePlayerNode_SetStatusWicketDown_RunOut(string firstName, string lastName, int CA,
    int runs, int balls, int ball4s, int ball6s, string firstName_bowler, string lastName_bowler)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_WicketDown_RunOut(firstName_bowler, lastName_bowler);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// The wicket-keeper's names precede the bowler's, matching the stumped case in
    /// PopulatePlayerThatHasOutReason.
    /// </summary>
    public void CreatePlayerNode_SetStatusWicketDown_StumpedOut(string firstName, string lastName, int CA,
    int runs, int balls, int ball4s, int ball6s, string firstName_wicketKeeper, string lastName_wicketKeeper, string firstName_bowler, string lastName_bowler)
    {
        ScoreboardPlayerNode child = Instantiate(scoreboardPlayerNode, content);
        child.SetData(firstName: firstName, lastName: lastName, CA, runs, balls, ball4s, ball6s);

        child.SetStatus_WicketDown_StumpedOut(firstName_wicketKeeper, lastName_wicketKeeper, firstName_bowler, lastName_bowler);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    /// <summary>
    /// over and ball are passed through as separate values. isOpponent is decided by the caller.
    /// </summary>
    public void CreateSummaryNode(int extra, int over, int ball, int score, int playerout, bool isOpponent)
    {
        ScoreboardSummaryNode child = Instantiate(scoreboardSummaryNode, content);
        child.SetData(extra, over, ball, score, playerout, isOpponent);

        scoreboardNodes.Add(child);
        height += child.GetHeight();
        content.sizeDelta = new Vector2(content.rect.width, height);
    }

    public void ClearAllScoreboardNodes()
    {
        // Unity defers Destroy to the end of the frame, so destroyed rows can still sit under
        // content this frame. Clearing the list right after stops them from being destroyed or
        // counted again.
        scoreboardNodes.ForEach(child => { Destroy(child.gameObject); });
        scoreboardNodes.Clear();


        // Without this reset, the next Create* would size content to include the destroyed rows.
        height = 0.0f;
        content.sizeDelta = new Vector2(content.rect.width, height);
    }
}
