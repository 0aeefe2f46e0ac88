using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The live match's scene data (J14): the Live page's views, the top bar's live parts and the commentary lines.</summary>
    public static partial class SceneData
    {
        /// <summary>The events of the server's match records that are commented on; each has two lines (language keys "<id>_1", "<id>_2").</summary>
        static readonly string[] Commentary =
        {
            "TeamBatFirst", "BatmanDid0Run", "BatmanDid1Run", "BatmanDid2Runs", "BatmanDid3Runs", "BallHitBoundry", "BallOutOfField",
            "BatmanOutBowl", "BatmanOutCaught", "TeamResult",
        };

        static partial void LiveScenes()
        {
            LivePrefab();

            // The top bar's live parts: the live icon and title in its live group, the inning and the formation button
            // (with its label) in the live subtitle; both hidden until a live match shows.
            var top = Find<TopMenu>();
            var live = (RectTransform)Node(top, "liveGroup").transform;
            Engine.SetField(top, "liveGroup", live);
            Engine.SetField(top, "liveIconButton", Child<Button>(live, "liveIconButton"));
            Engine.SetField(top, "liveTitle", Child<TextMeshProUGUI>(live, "liveTitle"));
            var subtitle = (RectTransform)Node(top, "subtitleWithLiveGroup").transform;
            Engine.SetField(top, "subtitleWithLiveGroup", subtitle);
            foreach (var text in new[] { "InningNumberText", "InningPositionText", "InningLiveText" })
                Engine.SetField(top, text, Child<TextMeshProUGUI>(subtitle, text));
            var formation = Child<Button>(subtitle, "liveFormationButton");
            Engine.SetField(top, "liveFormationButton", formation);
            Labels(formation.gameObject);
            live.gameObject.SetActive(false);
            subtitle.gameObject.SetActive(false);

            MatchDataManager.Instance.LiveMatchMessages = Commentary.Select(id => new LiveMatchCommentary { EventID = id, Messages = new[] { id + "_1", id + "_2" } }).ToList();
        }

        /// <summary>
        /// The Live page: its tab bar (LiveDetailContent) with its six tabs in one group, each labelled and switching the
        /// views (SetSwitchContent, SetTabContentStatus, as the prefab wires them), the match tab on; each view under its
        /// tab's content node. The match view: the batting side's score group on each side (animated), each holding its
        /// two batters' and the bowler's score areas; the chase texts under their group; the commentary line (animated)
        /// as a template. The statistics' figures under their content, hidden behind the unavailable notice; the fans'
        /// parking notice hidden; the innings tabs of the older highlights view in their group; the newer highlights' row
        /// templates kept as assets.
        /// </summary>
        static void LivePrefab()
        {
            var page = Resources.Load<Live>(nameof(Live));
            if (page.GetComponentInChildren<LiveDetailContent>(true) != null) return;
            var detail = Child<LiveDetailContent>(page);
            var group = detail.gameObject.AddComponent<ToggleGroup>();
            Field<Toggle>(detail, "matchTab").isOn = true;
            // Each tab, its content node, its view, and the label text of the two tabs whose labels the code doesn't set.
            foreach (var (tab, content, view, label) in new (string, string, Component, string)[] {
                ("matchTab", "matchContent", Child<LiveMatchContent>(page), ""), ("hilightsTab", "hilightsContent", Child<LiveHilightsContent>(page), ""),
                ("statisticsTab", "statisticsContent", Child<LiveStatisticsContent>(page), ""), ("fanTab", "fanContent", Child<FanContent>(page), ""),
                ("highlightTab", "highlightContent", Child<MatchHighlightsContent>(page), "Highlights"), ("stadiumTab", "stadiumContent", Child<MatchStadium>(page), "Stadium") })
            {
                var toggle = Field<Toggle>(detail, tab);
                toggle.group = group;
                Child<Text>(toggle, "Label").text = label;
                Engine.Wire(toggle.onValueChanged, detail, "SetSwitchContent");
                Engine.Wire(toggle.onValueChanged, detail, "SetTabContentStatus");
                var holder = Field<RectTransform>(detail, content);
                view.transform.SetParent(holder, false);
                holder.gameObject.SetActive(tab == "matchTab");
            }
            // Only the older playback, which nothing starts, fills these three: the prefab keeps them hidden.
            foreach (var tab in new[] { "hilightsTab", "statisticsTab", "fanTab" }) Field<Toggle>(detail, tab).gameObject.SetActive(false);

            var match = page.GetComponentInChildren<LiveMatchContent>(true);
            foreach (var side in new[] { "L", "R" })
            {
                var score = Field<RectTransform>(match, "scoreDescriptionGroup" + side);
                score.gameObject.AddComponent<Animator>();
                Move(score, match, "batter1Content" + side, "batter2Content" + side, "batter1animate" + side, "batter2animate" + side, "bowlerContent" + side);
                foreach (var player in new[] { "batter1Content", "batter2Content", "bowlerContent" })
                {
                    var area = Node(Field<RectTransform>(match, player + side), "ScoreArea");
                    foreach (var text in new[] { "NameText", "BallText", "RunsText", "ScoreText" }) Child<Text>(area.transform, text);
                }
            }
            Move(Field<RectTransform>(match, "followBallGroup"), match, "followBallText", "followBallDescriptionText", "runToWinText");
            Field<Text>(match, "textStatus").gameObject.AddComponent<Animator>();
            Templates(match, "textStatus");

            var stats = page.GetComponentInChildren<LiveStatisticsContent>(true);
            var figures = Field<RectTransform>(stats, "statContent");
            Move(figures, stats, "overStatus", "runsTitle", "boundary4Title", "boundary6Title", "avgBatStrikeRateStatTitle", "avgEconomyRateTitle",
                "wicketsTakenStatTitle", "extrasStatTitle", "ThirtiesStatTitle", "centuriesStatTitle", "runRateStatTitle");
            Move(Field<RectTransform>(stats, "unavailableContent"), stats, "unavailableContentText");
            figures.gameObject.SetActive(false);
            // The fans' parking notice shows only when the code finds the parking short.
            Field<TextMeshProUGUI>(page.GetComponentInChildren<FanContent>(true), "noticeText").gameObject.SetActive(false);

            StatusTabs(page.GetComponentInChildren<LiveHilightsContent>(true), "inningTabs", "firstInningToggle", "secondInningToggle", "superOverToggle");

            var highlights = page.GetComponentInChildren<MatchHighlightsContent>(true);
            Templates(Field<ReportHighlightsNode>(highlights, "reportHighlightsNode"),
                "highlightWicketDownEventNode", "highlightGetScoreEventNode", "highlightSubstitutionEventNode", "highlightInjuryEventNode");
            Templates(highlights, "reportHighlightsNode");
            Deepen(page.gameObject);
            Set(detail, "formationButton", null); // none of its own: its Start takes TopMenu's live formation button
            Labels(page.gameObject);
        }
    }
}
