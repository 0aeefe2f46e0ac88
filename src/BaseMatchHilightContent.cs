/*
 * Builds the rows of a match-report highlights table from match events and shows or hides them by
 * inning. Callers first set a data provider, then call one of the two AddHilight overloads: one
 * reads a recorded HilightNodeData event, the other reads a LiveBallData ball that may carry
 * several actions. Each overload creates rows through AddHilightReport, fills the home and away
 * halves with names and a display state, and passes each row to SetShowForHilight, which picks its
 * visibility from the inning toggles. Rows are kept in one list, so ShowDataForInning and
 * ClearHilights can reach every row later. A toss row also rewrites the text of the table's first
 * child with a localized toss result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseMatchHilightContent : MonoBehaviour
{
    /// <summary>
    /// Template that is cloned once per highlight row. The template itself is never added to the
    /// list.
    /// </summary>
    [SerializeField] protected ReportHilightsNode hilightsReportNode;
    /// <summary>
    /// Parent of every cloned row. The object at child index 0 must carry a Text component, because
    /// the toss-row code writes the toss result into it.
    /// </summary>
    [SerializeField] protected RectTransform hilightsTableContent;
    [SerializeField] protected Toggle firstInningToggle;
    [SerializeField] protected Toggle secondInningToggle;
    [SerializeField] protected Toggle superOverToggle;

    /// <summary>
    /// Source of teams, batting order and per-inning batting side. Every AddHilight path calls it,
    /// so one of the two setters below must run before any row is added.
    /// </summary>
    protected IMatchReportDataProvider hilightProvider;
    /// <summary>
    /// Every row created since the last ClearHilights, in creation order.
    /// </summary>
    protected List<ReportHilightsNode> hilights = new List<ReportHilightsNode>();

    /// <summary>
    /// Stores the live match data as the provider. It fills the same field as
    /// SetHilightInfoProvider, so whichever setter runs last wins.
    /// </summary>
    public void SetLiveMatchData(LiveMatchData matchData)
    {
        hilightProvider = matchData;
    }

    public void SetHilightInfoProvider(IMatchReportDataProvider provider)
    {
        hilightProvider = provider;
    }

    /// <summary>
    /// Clones the template and enables only the requested halves. Passing false for
    /// worldPositionStays makes the row take the table's local space, and position and scale are
    /// then reset so layout starts from a known state. The row is recorded in the list before it is
    /// returned, so every row made here can later be filtered or destroyed.
    /// </summary>
    private ReportHilightsNode AddHilightReport(bool showHome, bool showAway)
    {
        ReportHilightsNode hilight = Instantiate(hilightsReportNode);
        hilight.SetHomeHilightNodeEnable(showHome);
        hilight.SetAwayHilightNodeEnable(showAway);
        hilight.transform.SetParent(hilightsTableContent, false);
        hilight.transform.localPosition = Vector3.zero;
        hilight.transform.localScale = Vector3.one;

        hilights.Add(hilight);

        return hilight;
    }

    /// <summary>
    /// Shows only the rows whose Inning equals the argument and ignores the toggles entirely. For
    /// example, ShowDataForInning(2) hides all first-inning rows even if the first-inning toggle is
    /// on.
    /// </summary>
    public void ShowDataForInning(int inning)
    {
        foreach (ReportHilightsNode hilight in hilights)
        {
            hilight.gameObject.SetActive(hilight.Inning == inning);
        }
    }

    /// <summary>
    /// Sets a new row's visibility from the toggles. With first on and second off, a row for inning
    /// 2 is hidden. When neither toggle is on, only inning-1 rows show. A row whose Inning is
    /// neither 1 nor 2 is hidden in every case here.
    /// </summary>
    private void SetShowForHilight(ReportHilightsNode hilight)
    {
        bool show = (firstInningToggle.isOn && hilight.Inning == 1) || (secondInningToggle.isOn && hilight.Inning == 2);

        if (!firstInningToggle.isOn && !secondInningToggle.isOn)
        {
            show = hilight.Inning == 1;
        }

        hilight.gameObject.SetActive(show);
    }

    /// <summary>
    /// Changes only whether the user can press the toggle. Its isOn value is left untouched.
    /// </summary>
    public void EnableSecondInning(bool enable)
    {
        secondInningToggle.interactable = enable;
    }

    /// <summary>
    /// Unity's Destroy takes effect later in the frame. The list is cleared at once, so rows added
    /// after this call start a fresh list.
    /// </summary>
    public void ClearHilights()
    {
        foreach (ReportHilightsNode hilight in hilights)
        {
            Destroy(hilight.gameObject);
        }

        hilights.Clear();
    }

    /// <summary>
    /// Works out the toss winner from each team's saved toss-decision tactic, not from recorded
    /// events.
    /// </summary>
    private void GetTeamThatWonCoinTossing(out TeamData team, out bool chooseToBat)
    {
        TeamData batFirstTeam;
        TeamData bowlFirstTeam;
        if (hilightProvider.GetHomeBatFirst())
        {
            batFirstTeam = hilightProvider.GetHomeTeam();
            bowlFirstTeam = hilightProvider.GetAwayTeam();
        }
        else
        {
            batFirstTeam = hilightProvider.GetAwayTeam();
            bowlFirstTeam = hilightProvider.GetHomeTeam();
        }

        // Finds the id of the tactic named "Toss Decision". The loop never breaks, so if several
        // tactics share that name, the last one wins. If none match, the id stays Guid.Empty and
        // the lookups below use it.
        List<NewTacticData> newTactics = Singleton<DataManager>.Instance.NewTacticData;
        Guid tossDecisionTacticId = Guid.Empty;
        for (int i = 0; i < newTactics.Count; i++)
        {
            NewTacticData tactic = newTactics[i];
            if (tactic.Name != "Toss Decision")
            {
                continue;
            }

            tossDecisionTacticId = tactic.id;
        }

        string batFirstTossDecision;
        // A team with no saved choice for that tactic is treated as "Random", and a warning is
        // logged.
        bool foundOption = batFirstTeam.Squad.NewTactics.TryGetValue(tossDecisionTacticId, out batFirstTossDecision);
        if (!foundOption)
        {
            Debug.LogWarning("BaseMatchHilightContent: unable to find tactic option for toss decision in batFirstTeam. TacticsNew.Options.RANDOM will be used instead.");
            batFirstTossDecision = "Random";
        }

        string bowlFirstTossDecision;
        foundOption = bowlFirstTeam.Squad.NewTactics.TryGetValue(tossDecisionTacticId, out bowlFirstTossDecision);
        if (!foundOption)
        {
            Debug.LogWarning("BaseMatchHilightContent: unable to find tactic option for toss decision in bowlFirstTeam. TacticsNew.Options.RANDOM will be used instead.");
            bowlFirstTossDecision = "Random";
        }

        // The bat-first team's choice is checked before the bowl-first team's. For example,
        // bat-first "Random" with bowl-first "Bat" reports the bat-first team choosing to bat.
        // Bat-first "Random" with bowl-first "Bowl" falls through to the bowl-first team choosing
        // to bowl.
        if (batFirstTossDecision == "Bat")
        {
            team = batFirstTeam;
            chooseToBat = true;
        }
        else if (batFirstTossDecision == "Bowl")
        {
            team = bowlFirstTeam;
            chooseToBat = false;
        }
        else if (bowlFirstTossDecision == "Bat")
        {
            team = batFirstTeam;
            chooseToBat = true;
        }
        else
        {
            team = bowlFirstTeam;
            chooseToBat = false;
        }
    }

    /// <summary>
    /// Returns true for every event except the five dismissal kinds, so TEAM_BATS_FIRST,
    /// boundaries, injuries and substitutions all count as "no out".
    /// </summary>
    private bool IsOutReasonNone(MatchRecordEvent.Event eventType)
    {
        return !(eventType == MatchRecordEvent.Event.BATSMAN_OUT_BOWL
                 || eventType == MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT
                 || eventType == MatchRecordEvent.Event.BATSMAN_OUT_RUN
                 || eventType == MatchRecordEvent.Event.BATSMAN_OUT_STUMPED
                 || eventType == MatchRecordEvent.Event.BATSMAN_OUT_LBW);
    }

    /// <summary>
    /// Adds rows for one recorded event. A TEAM_BATS_FIRST event builds the toss row and then still
    /// enters the "no out" branch below. None of that branch's checks match it, so it yields one
    /// row.
    /// </summary>
    public void AddHilight(HilightNodeData hilightData)
    {
        // The batting side is looked up for the event's own inning, so second-inning events map
        // the batting and fielding roles to the correct team.
        bool isHomeTeamBatting = hilightProvider.IsHomeTeamBatting(hilightData.inning);

        if (hilightData.eventType == MatchRecordEvent.Event.TEAM_BATS_FIRST)
        {
            bool homeBatFirst = hilightProvider.GetHomeBatFirst();
            // Only the half of the team batting first is enabled, yet both halves receive the team
            // name. The coin state is StartCoinHead when home bats first and StartCoinTail
            // otherwise.
            ReportHilightsNode hilight = AddHilightReport(homeBatFirst, !homeBatFirst);
            string teamName = Singleton<MatchDataManager>.Instance.GetNameFromID(hilightData.mainActor, hilightProvider);
            hilight.SetHomeHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, teamName,
                state: (homeBatFirst ? ReportHilightsNode.HilightState.StartCoinHead : ReportHilightsNode.HilightState.StartCoinTail));
            hilight.SetAwayHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, teamName,
                state: (homeBatFirst ? ReportHilightsNode.HilightState.StartCoinHead : ReportHilightsNode.HilightState.StartCoinTail));
            SetShowForHilight(hilight);

            TeamData teamThatWonCoinTossing;
            bool chooseToBat;
            GetTeamThatWonCoinTossing(out teamThatWonCoinTossing, out chooseToBat);

            LocalizationManager localization = Singleton<LocalizationManager>.Instance;
            string wonTossFormattableText = localization.GetText(LocalizationKeys.Match.won_the_toss);
            string batText = localization.GetText(LocalizationKeys.Match.bat);
            string bowlText = localization.GetText(LocalizationKeys.Match.bowl);
            string battingStateLabel = chooseToBat ? batText : bowlText;

            string wonTossText = string.Format(wonTossFormattableText, teamThatWonCoinTossing.Club.Name, battingStateLabel);
            // The toss text goes to the table's first child, not to the new row. Rows are appended
            // as later siblings, so they do not shift that index.
            hilightsTableContent.GetChild(0).GetComponent<Text>().text = wonTossText;
        }

        if (!IsOutReasonNone(hilightData.eventType))
        {
            // A dismissal fills both halves: one shows the batsman, the other shows the fielding
            // side's player.
            ReportHilightsNode hilight = AddHilightReport(true, true);

            // RunsOut is the starting value. The LBW case also maps to RunsOut here.
            ReportHilightsNode.HilightState homeOutState = ReportHilightsNode.HilightState.RunsOut;
            switch (hilightData.eventType)
            {
                case MatchRecordEvent.Event.BATSMAN_OUT_BOWL:
                    homeOutState = ReportHilightsNode.HilightState.BowlOut;
                    break;
                case MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT:
                    homeOutState = ReportHilightsNode.HilightState.CatcherBowler;
                    break;
                case MatchRecordEvent.Event.BATSMAN_OUT_STUMPED:
                    homeOutState = ReportHilightsNode.HilightState.StumpOut;
                    break;
                case MatchRecordEvent.Event.BATSMAN_OUT_RUN:
                    homeOutState = ReportHilightsNode.HilightState.RunsOut;
                    break;
                case MatchRecordEvent.Event.BATSMAN_OUT_LBW:
                    homeOutState = ReportHilightsNode.HilightState.RunsOut;
                    break;
            }

            Guid batsmanId = hilightData.mainActor;
            // The event's additionalActors must contain "{outMaker}" for every dismissal kind,
            // because it is read before the kind is checked.
            Guid otherOutMakerId = new Guid(hilightData.additionalActors["{outMaker}"]);
            Guid bowlerId = Guid.Empty;

            PlayerData batsmanOut = Singleton<MatchDataManager>.Instance.GetPlayerFromID(batsmanId, hilightProvider);
            PlayerData otherOutMaker = Singleton<MatchDataManager>.Instance.GetPlayerFromID(otherOutMakerId, hilightProvider);
            PlayerData bowler = null;
            // A run out skips the bowler lookup, so bowlerName stays null and neither half shows a
            // bowler.
            if (hilightData.eventType != MatchRecordEvent.Event.BATSMAN_OUT_RUN)
            {
                bowlerId = new Guid(hilightData.additionalActors["{bowler}"]);
                bowler = Singleton<MatchDataManager>.Instance.GetPlayerFromID(bowlerId, hilightProvider);
            }

            // The batting team's half gets the batsman with WicketOut, and the fielding half gets
            // the out-maker with the dismissal state plus the bowler name. For example, if home
            // bats and the batsman is caught, home shows the batsman with WicketOut, and away
            // shows the catcher with CatcherBowler and the bowler.
            PlayerData homeOut = isHomeTeamBatting ? batsmanOut : otherOutMaker;
            PlayerData awayOut = isHomeTeamBatting ? otherOutMaker : batsmanOut;
            ReportHilightsNode.HilightState homeState = isHomeTeamBatting
                ? ReportHilightsNode.HilightState.WicketOut
                : homeOutState;
            ReportHilightsNode.HilightState awayState = isHomeTeamBatting ? homeOutState : ReportHilightsNode.HilightState.WicketOut;
            // Names are formatted as the first initial, a period and the surname. A null player
            // gives an empty string, and a null bowler gives null. An empty FirstName would throw
            // on the [0] index.
            string homeName = homeOut != null ? homeOut.FirstName[0] + ". " + homeOut.LastName : string.Empty;
            string awayName = awayOut != null ? awayOut.FirstName[0] + ". " + awayOut.LastName : string.Empty;
            string bowlerName = bowler != null ? bowler.FirstName[0] + ". " + bowler.LastName : null;
            hilight.SetHomeHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, homeName,
                isHomeTeamBatting ? null : bowlerName, vs: null, state: homeState);
            hilight.SetAwayHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, awayName,
                isHomeTeamBatting ? bowlerName : null, vs: null, state: awayState);
            SetShowForHilight(hilight);
        }
        else
        {
            PlayerData player = null;
            bool exists = false;

            // Boundary and out-of-field events share one path. Only the batting team's half is
            // enabled and filled.
            if (hilightData.eventType == MatchRecordEvent.Event.BALL_HIT_BOUNDARY)
            {
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(hilightData.mainActor, hilightProvider);
                exists = true;
            }

            if (hilightData.eventType == MatchRecordEvent.Event.BALL_OUT_OF_FIELD)
            {
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(hilightData.mainActor, hilightProvider);
                exists = true;
            }

            if (exists)
            {
                string name = player.FirstName[0] + ". " + player.LastName;
                // A score of 6 or more shows BallSix and anything lower shows BallFour. For
                // example, a score of 4 gives BallFour.
                ReportHilightsNode.HilightState state = hilightData.score >= 6 ? ReportHilightsNode.HilightState.BallSix : ReportHilightsNode.HilightState.BallFour;
                if (isHomeTeamBatting)
                {
                    ReportHilightsNode hilight = AddHilightReport(true, false);
                    hilight.SetHomeHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, name, state: state);
                    SetShowForHilight(hilight);
                }
                else
                {
                    ReportHilightsNode hilight = AddHilightReport(false, true);
                    hilight.SetAwayHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, name, state: state);
                    SetShowForHilight(hilight);
                }
            }

            // Injury events flag one side. A batsman injury goes to the batting team, while bowler
            // and fielder injuries go to the fielding team. The "{replacement}" key must be
            // present for the event to be handled.
            bool isHome = false;
            bool isAway = false;
            Guid replacementId = Guid.Empty;

            if (hilightData.eventType == MatchRecordEvent.Event.BATSMAN_INJURIES)
            {
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(hilightData.mainActor, hilightProvider);
                replacementId = new Guid(hilightData.additionalActors["{replacement}"]);
                if (isHomeTeamBatting)
                {
                    isHome = true;
                }
                else
                {
                    isAway = true;
                }
            }

            if (hilightData.eventType == MatchRecordEvent.Event.BOWLER_INJURIES)
            {
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(hilightData.mainActor, hilightProvider);
                replacementId = new Guid(hilightData.additionalActors["{replacement}"]);
                if (isHomeTeamBatting)
                {
                    isAway = true;
                }
                else
                {
                    isHome = true;
                }
            }

            if (hilightData.eventType == MatchRecordEvent.Event.FIELDER_INJURIES)
            {
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(hilightData.mainActor, hilightProvider);
                replacementId = new Guid(hilightData.additionalActors["{replacement}"]);
                if (isHomeTeamBatting)
                {
                    isAway = true;
                }
                else
                {
                    isHome = true;
                }
            }

            if (isHome || isAway)
            {
                // The row enables only the flagged half. When isHome is set, the home half is
                // filled.
                ReportHilightsNode hilight = AddHilightReport(isHome, isAway);
                string name = player.FirstName[0] + ". " + player.LastName;

                if (isHome)
                {
                    hilight.SetHomeHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, name, state: ReportHilightsNode.HilightState.Injury);
                }
                else
                {
                    hilight.SetAwayHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, name,
                        state: ReportHilightsNode.HilightState.Injury);
                }

                SetShowForHilight(hilight);
            }

            // The incoming player's team decides which half shows the substitution, with the
            // outgoing player's name passed as vs. The event must carry "{playerIn}".
            if (hilightData.eventType == MatchRecordEvent.Event.PLAYER_OUT)
            {
                Guid idIn = new Guid(hilightData.additionalActors["{playerIn}"]);
                PlayerData playerIn = Singleton<MatchDataManager>.Instance.GetPlayerFromID(idIn, hilightProvider);
                PlayerData playerOut = Singleton<MatchDataManager>.Instance.GetPlayerFromID(hilightData.mainActor, hilightProvider);
                string nameIn = playerIn.FirstName[0] + ". " + playerIn.LastName;
                string nameOut = playerOut.FirstName[0] + ". " + playerOut.LastName;

                bool isHomeIn = Singleton<MatchDataManager>.Instance.IsHomePlayer(playerIn, hilightProvider);
                ReportHilightsNode hilight = AddHilightReport(isHomeIn, !isHomeIn);
                if (isHomeIn)
                {
                    hilight.SetHomeHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, nameIn, vs: nameOut,
                        state: ReportHilightsNode.HilightState.Substution);
                }
                else
                {
                    hilight.SetAwayHilightNodeData(hilightData.inning, hilightData.over, hilightData.ball, nameIn, vs: nameOut,
                        state: ReportHilightsNode.HilightState.Substution);
                }

                SetShowForHilight(hilight);
            }
        }
    }

    /// <summary>
    /// Builds the toss row for a live ball. It returns immediately for any ball without a
    /// TEAM_BATS_FIRST action. The team name comes from that action's "{actor}", and position comes
    /// from the ball's timeline.
    /// </summary>
    private void AddTeamBatFirstHilight(LiveBallData ballData)
    {
        if (!ballData.HasAction(MatchRecordEvent.Event.TEAM_BATS_FIRST))
        {
            // highlights start appearing after coin tossing
            return;
        }

        LiveActionData action = ballData.GetAction(MatchRecordEvent.Event.TEAM_BATS_FIRST);
        bool homeBatFirst = hilightProvider.GetHomeBatFirst();
        ReportHilightsNode hilight = AddHilightReport(homeBatFirst, !homeBatFirst);
        string teamName = Singleton<MatchDataManager>.Instance.GetNameFromID(action.GetIDParam("{actor}"), hilightProvider);
        hilight.SetHomeHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, teamName,
            state: (homeBatFirst ? ReportHilightsNode.HilightState.StartCoinHead : ReportHilightsNode.HilightState.StartCoinTail));
        hilight.SetAwayHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, teamName,
            state: (homeBatFirst ? ReportHilightsNode.HilightState.StartCoinHead : ReportHilightsNode.HilightState.StartCoinTail));
        SetShowForHilight(hilight);

        TeamData teamThatWonCoinTossing;
        bool chooseToBat;
        GetTeamThatWonCoinTossing(out teamThatWonCoinTossing, out chooseToBat);

        LocalizationManager localization = Singleton<LocalizationManager>.Instance;
        string wonTossFormattableText = localization.GetText(LocalizationKeys.Match.won_the_toss);
        string batText = localization.GetText(LocalizationKeys.Match.bat);
        string bowlText = localization.GetText(LocalizationKeys.Match.bowl);
        string battingStateLabel = chooseToBat ? batText : bowlText;

        string wonTossText = string.Format(wonTossFormattableText, teamThatWonCoinTossing.Club.Name, battingStateLabel);
        hilightsTableContent.GetChild(0).GetComponent<Text>().text = wonTossText;
    }

    /// <summary>
    /// Adds rows for one live ball. Because a ball can carry several actions, one call can add a
    /// toss row and then either one dismissal row or a mix of boundary, injury and substitution
    /// rows.
    /// </summary>
    public void AddHilight(LiveBallData ballData)
    {
        // Computed before the toss row so every row for this ball uses the same batting side for
        // the ball's inning.
        bool isHomeTeamBatting = hilightProvider.IsHomeTeamBatting(ballData.Timeline.Inning);

        AddTeamBatFirstHilight(ballData);

        if (ballData.Out != LiveBallData.OutReason.None)
        {
            ReportHilightsNode hilight = AddHilightReport(true, true);

            ReportHilightsNode.HilightState homeOutState = ReportHilightsNode.HilightState.RunsOut;
            // Starts as an empty action. If Out holds a reason the switch does not list, an error
            // is logged and the empty action is still used for the player lookups below.
            LiveActionData action = new LiveActionData();
            switch (ballData.Out)
            {
                case LiveBallData.OutReason.BowlOut:
                    homeOutState = ReportHilightsNode.HilightState.BowlOut;
                    action = ballData.GetAction(MatchRecordEvent.Event.BATSMAN_OUT_BOWL);
                    break;
                case LiveBallData.OutReason.CatchOut:
                    homeOutState = ReportHilightsNode.HilightState.CatcherBowler;
                    action = ballData.GetAction(MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT);
                    break;
                case LiveBallData.OutReason.StompOut:
                    homeOutState = ReportHilightsNode.HilightState.StumpOut;
                    action = ballData.GetAction(MatchRecordEvent.Event.BATSMAN_OUT_STUMPED);
                    break;
                case LiveBallData.OutReason.RunOut:
                    homeOutState = ReportHilightsNode.HilightState.RunsOut;
                    action = ballData.GetAction(MatchRecordEvent.Event.BATSMAN_OUT_RUN);
                    break;
                case LiveBallData.OutReason.LbwOut:
                    homeOutState = ReportHilightsNode.HilightState.RunsOut;
                    action = ballData.GetAction(MatchRecordEvent.Event.BATSMAN_OUT_LBW);
                    break;
                default:
                    Debug.LogError("BaseMatchHilightContent: unsupported LiveBallData.OutReason in AddHilight(): " + ballData.Out);
                    break;
            }

            // Every dismissal action is expected to carry "{actor}" for the batsman and
            // "{outMaker}" for the fielder.
            Guid batsmanId = action.GetIDParam("{actor}");
            Guid otherOutMakerId = action.GetIDParam("{outMaker}");
            Guid bowlerId = Guid.Empty;

            PlayerData batsmanOut = Singleton<MatchDataManager>.Instance.GetPlayerFromID(batsmanId, hilightProvider);
            PlayerData otherOutMaker = Singleton<MatchDataManager>.Instance.GetPlayerFromID(otherOutMakerId, hilightProvider);
            PlayerData bowler = null;
            // As in the recorded path, a run out leaves the bowler null and unnamed.
            if (ballData.Out != LiveBallData.OutReason.RunOut)
            {
                bowlerId = action.GetIDParam("{bowler}");
                bowler = Singleton<MatchDataManager>.Instance.GetPlayerFromID(bowlerId, hilightProvider);
            }

            // The same side mapping as the recorded path applies: the batting half shows WicketOut
            // for the batsman, and the fielding half shows the dismissal state with the bowler.
            PlayerData homeOut = isHomeTeamBatting ? batsmanOut : otherOutMaker;
            PlayerData awayOut = isHomeTeamBatting ? otherOutMaker : batsmanOut;
            ReportHilightsNode.HilightState homeState = isHomeTeamBatting
                ? ReportHilightsNode.HilightState.WicketOut
                : homeOutState;
            ReportHilightsNode.HilightState awayState = isHomeTeamBatting ? homeOutState : ReportHilightsNode.HilightState.WicketOut;
            string homeName = homeOut != null ? homeOut.FirstName[0] + ". " + homeOut.LastName : string.Empty;
            string awayName = awayOut != null ? awayOut.FirstName[0] + ". " + awayOut.LastName : string.Empty;
            string bowlerName = bowler != null ? bowler.FirstName[0] + ". " + bowler.LastName : null;
            hilight.SetHomeHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, homeName,
                isHomeTeamBatting ? null : bowlerName, vs: null, state: homeState);
            hilight.SetAwayHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, awayName,
                isHomeTeamBatting ? bowlerName : null, vs: null, state: awayState);
            SetShowForHilight(hilight);
        }
        else
        {
            PlayerData player = null;
            bool exists = false;

            if (ballData.HasAction(MatchRecordEvent.Event.BALL_HIT_BOUNDARY))
            {
                LiveActionData action = ballData.GetAction(MatchRecordEvent.Event.BALL_HIT_BOUNDARY);
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), hilightProvider);
                exists = true;
            }

            // If a ball carries both boundary actions, the out-of-field action's actor overwrites
            // the player. Only one boundary row is still made.
            if (ballData.HasAction(MatchRecordEvent.Event.BALL_OUT_OF_FIELD))
            {
                LiveActionData action = ballData.GetAction(MatchRecordEvent.Event.BALL_OUT_OF_FIELD);
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), hilightProvider);
                exists = true;
            }

            if (exists)
            {
                string name = player.FirstName[0] + ". " + player.LastName;
                // Uses the ball's total Runs rather than an event score, with 6 or more shown as
                // BallSix.
                ReportHilightsNode.HilightState state = ballData.Runs >= 6 ? ReportHilightsNode.HilightState.BallSix : ReportHilightsNode.HilightState.BallFour;
                if (isHomeTeamBatting)
                {
                    ReportHilightsNode hilight = AddHilightReport(true, false);
                    hilight.SetHomeHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, name,
                        state: state);
                    SetShowForHilight(hilight);
                }
                else
                {
                    ReportHilightsNode hilight = AddHilightReport(false, true);
                    hilight.SetAwayHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, name,
                        state: state);
                    SetShowForHilight(hilight);
                }
            }

            bool isHome = false;
            bool isAway = false;
            Guid replacementId = Guid.Empty;

            // These checks run one after another. If a ball has several injury actions, the last
            // one found sets the player, and both isHome and isAway can end up true.
            if (ballData.HasAction(MatchRecordEvent.Event.BATSMAN_INJURIES))
            {
                LiveActionData action = ballData.GetAction(MatchRecordEvent.Event.BATSMAN_INJURIES);
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), hilightProvider);
                replacementId = action.GetIDParam("{replacement}");
                if (isHomeTeamBatting)
                {
                    isHome = true;
                }
                else
                {
                    isAway = true;
                }
            }

            if (ballData.HasAction(MatchRecordEvent.Event.BOWLER_INJURIES))
            {
                LiveActionData action = ballData.GetAction(MatchRecordEvent.Event.BOWLER_INJURIES);
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), hilightProvider);
                replacementId = action.GetIDParam("{replacement}");
                if (isHomeTeamBatting)
                {
                    isAway = true;
                }
                else
                {
                    isHome = true;
                }
            }

            if (ballData.HasAction(MatchRecordEvent.Event.FIELDER_INJURIES))
            {
                LiveActionData action = ballData.GetAction(MatchRecordEvent.Event.FIELDER_INJURIES);
                player = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), hilightProvider);
                replacementId = action.GetIDParam("{replacement}");
                if (isHomeTeamBatting)
                {
                    isAway = true;
                }
                else
                {
                    isHome = true;
                }
            }

            if (isHome || isAway)
            {
                // If both flags are set, both halves are enabled, but only the home half is
                // filled, and only one injured player is named.
                ReportHilightsNode hilight = AddHilightReport(isHome, isAway);
                string name = player.FirstName[0] + ". " + player.LastName;

                if (isHome)
                {
                    hilight.SetHomeHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, name, state: ReportHilightsNode.HilightState.Injury);
                }
                else
                {
                    hilight.SetAwayHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, name,
                        state: ReportHilightsNode.HilightState.Injury);
                }

                SetShowForHilight(hilight);
            }

            // Only PLAYER_OUT is checked. A ball that has it is assumed to carry a PLAYER_IN
            // action too, since that action is read unconditionally.
            if (ballData.HasAction(MatchRecordEvent.Event.PLAYER_OUT))
            {
                LiveActionData actionIn = ballData.GetAction(MatchRecordEvent.Event.PLAYER_IN);
                LiveActionData actionOut = ballData.GetAction(MatchRecordEvent.Event.PLAYER_OUT);
                PlayerData playerIn = Singleton<MatchDataManager>.Instance.GetPlayerFromID(actionIn.GetIDParam("{actor}"), hilightProvider);
                PlayerData playerOut = Singleton<MatchDataManager>.Instance.GetPlayerFromID(actionOut.GetIDParam("{actor}"), hilightProvider);
                string nameIn = playerIn.FirstName[0] + ". " + playerIn.LastName;
                string nameOut = playerOut.FirstName[0] + ". " + playerOut.LastName;

                bool isHomeIn = Singleton<MatchDataManager>.Instance.IsHomePlayer(playerIn, hilightProvider);
                ReportHilightsNode hilight = AddHilightReport(isHomeIn, !isHomeIn);
                if (isHomeIn)
                {
                    hilight.SetHomeHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, nameIn, vs: nameOut,
                        state: ReportHilightsNode.HilightState.Substution);
                }
                else
                {
                    hilight.SetAwayHilightNodeData(ballData.Timeline.Inning, ballData.Timeline.Over, ballData.Timeline.Ball, nameIn, vs: nameOut,
                        state: ReportHilightsNode.HilightState.Substution);
                }

                SetShowForHilight(hilight);
            }
        }
    }

    /// <summary>
    /// Restores the default view: first inning selected, second inning off and not selectable.
    /// Subclasses may override it.
    /// </summary>
    public virtual void ResetToggle()
    {
        firstInningToggle.isOn = true;
        secondInningToggle.isOn = false;
        EnableSecondInning(false);
    }
}
