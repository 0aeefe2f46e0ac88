using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The match area's scene data: league, fixtures, cup, live match and match reports (J12–J15).</summary>
    public static partial class SceneData
    {
        static partial void MatchScenes()
        {
            MatchReportPrefab();
            TabbedMatchReportPrefab();
            FixturesPrefab();
            LeaguePrefab();

            // The match preview: its nested parts (the pawns' animators), and each stat bar's two-tone bar and its two texts.
            var preview = Resources.Load<GameObject>(nameof(MatchPreviewPopup));
            var overview = preview.GetComponentInChildren<OverviewPreviewContent>(true);
            if (overview != null && overview.transform.Find("NRRStatBar/Bar") == null)
            {
                Deepen(preview);
                StatBars(new[] { "NRRStatBar", "BatsmenStatBar", "FieldersStatBar" }.Select(n => overview.transform.Find(n)));
                foreach (var tab in preview.GetComponentsInChildren<Toggle>(true)) Child<Text>(tab, "Label");
                Labels(preview);
                // Its field, as the report's has it, with the overview's slider.
                Engine.SetField(FieldParts(overview), "fieldSlider", Field<Slider>(overview, "fieldSlider"));
                // Its two tabs, in the tab bar, are one group and switch the views.
                var popup = preview.GetComponent<MatchPreviewPopup>();
                var tabs = Field<Component>(popup, "TabBar").gameObject.AddComponent<ToggleGroup>();
                foreach (var tab in new[] { "overviewTab", "opponentTab" }.Select(n => Field<Toggle>(popup, n)))
                {
                    tab.transform.SetParent(tabs.transform, false);
                    tab.group = tabs;
                    Engine.Wire(tab.onValueChanged, popup, "SetSwitchContent");
                }
            }

            // The tournament reward: an image group per result (first, qualified, disqualified place); the prize texts in the prize group.
            var reward = Popup<TournamentRewardPopup>();
            if (Field<List<RectTransform>>(reward, "ImageGroup").Count == 0)
            {
                Engine.SetField(reward, "ImageGroup", new[] { "firstPlace", "qualifiedPlace", "disqualifiedPlace" }.Select(n => (RectTransform)Node(reward, n).transform).ToList());
                Move(Field<RectTransform>(reward, "prizeGroup"), reward, "cashText", "tokenText");
            }

            // The report's stadium tab draws each facility at its level (the ground's art; kept if the ground's own data came first).
            var ground = Find<GroundBuildingManager>();
            if (ground.building == null || ground.building.Count == 0)
                ground.building = System.Enum.GetValues(typeof(FacilityType)).Cast<FacilityType>().Select(f => new GroundBuildingManager.BuildingList
                {
                    buildingId = f.ToString(), facilityType = f,
                    buildingLevel = Enumerable.Range(0, GroundBuildingManager.BuildingCapLevel + 1).Select(l => new GroundBuildingManager.BuildingLevelList
                        { level = l, buildingSprite = Art<Sprite>(f + "" + l), buildingIconSprite = Art<Sprite>(f + "Icon" + l) }).ToList(),
                }).ToList();
        }

        /// <summary>
        /// The report popup: its five tabs in its toggle group, each labelled by its tab's title and switching the views
        /// (SetSwitchContent, SetTabContentStatus, as the prefab wires them), each view under its tab's content node; the
        /// views' row templates kept as assets; and the parts the nested views hold that the blank fill leaves out below
        /// its depth (kit and crest images, the tab pages' own parts).
        /// </summary>
        static void MatchReportPrefab()
        {
            var popup = Popup<MatchReportNewPopup>();
            var group = Field<ToggleGroup>(popup, "toggleGroup");
            if (Field<Toggle>(popup, "overviewToggle").group == group) return;
            Deepen(popup.gameObject);
            foreach (var (tab, view) in new[] { ("overview", "matchReportOverview"), ("scoreboard", "matchReportScoreboard"),
                ("performance", "matchReportPerformance"), ("highlights", "matchHighlightsContent"), ("stadium", "matchStadium") })
            {
                var toggle = Field<Toggle>(popup, tab + "Toggle");
                toggle.group = group;
                Field<Component>(popup, tab + "Text").transform.SetParent(toggle.transform, false);
                Engine.Wire(toggle.onValueChanged, popup, "SetSwitchContent");
                Engine.Wire(toggle.onValueChanged, popup, "SetTabContentStatus");
                Field<Component>(popup, view).transform.SetParent(Field<RectTransform>(popup, tab + "Content"), false);
            }
            Templates(Field<MatchReportOverview>(popup, "matchReportOverview"), "reportStickerPregressNode");
            // The income a win pays is in the end bar's group, which a match without reward hides.
            Under(Field<MatchReportOverview>(popup, "matchReportOverview"), "endBarTextGroup", "incomeText", "tokenText", "moneyText", "healthText",
                "moraleText", "restText", "tokenIcon", "moneyIcon", "healthIcon", "moraleIcon", "restIcon");
            Templates(Field<MatchReportScoreboard>(popup, "matchReportScoreboard"), "scoreboardInningNode", "scoreboardPlayerNode", "scoreboardSummaryNode");
            Templates(Field<MatchReportPerformance>(popup, "matchReportPerformance"), "reportPerformanceNode");
            // A player's card: its two faces in the content that flips, the figures on the front and the comments on the
            // back; a colour per rating band (5 to 10), and the comment rows in the comments' content.
            var performance = Field<ReportPerformanceNode>(Field<MatchReportPerformance>(popup, "matchReportPerformance"), "reportPerformanceNode");
            var content = Field<GameObject>(performance, "content").transform;
            Move(content, performance, "frontCard", "backCard");
            Move(Field<GameObject>(performance, "frontCard").transform, performance, "nameTitleText", "nameTitleBg", "numberText", "statusImage", "mvpCrownImage",
                "mvpBgImage", "flipFrontCardButton", "ratingText", "titleValue1Text", "value1Text", "titleValue2Text", "value2Text");
            Move(Field<GameObject>(performance, "backCard").transform, performance, "flipBackCardButton", "commentView", "noComment");
            Move(Field<RectTransform>(performance, "commentView"), performance, "commentContent");
            Engine.SetField(performance, "ratingColors", new[] { Color.red, Color.yellow, Color.white, Color.green, Color.blue });
            var comments = Field<RectTransform>(performance, "commentContent");
            Engine.SetField(performance, "commentUIs", Enumerable.Range(1, 5).Select(i =>
            {
                var row = (RectTransform)Node(comments, "comment" + i).transform;
                return new ReportPerformanceNode.CommentUI { commentGroup = row, icon_front = Child<Image>(row, "icon_front"), icon_back = Child<Image>(row, "icon_back"), info = Child<TextMeshProUGUI>(row, "info") };
            }).ToArray());
            var highlights = Field<MatchHighlightsContent>(popup, "matchHighlightsContent");
            Templates(Field<ReportHighlightsNode>(highlights, "reportHighlightsNode"),
                "highlightWicketDownEventNode", "highlightGetScoreEventNode", "highlightSubstitutionEventNode", "highlightInjuryEventNode");
            Templates(highlights, "reportHighlightsNode");
            Labels(popup.gameObject);
        }

        /// <summary>
        /// The tabbed report (a report the server has shown before and this device has not kept): its six tabs labelled, in
        /// one group, switching the views (SetSwitchContent, SetTabContentStatus), each tab's content node carrying its view.
        /// The parts the views read: the overview's comment nodes (a text and a thumb icon) and its reward icons (money, heal,
        /// morale, rest, token); the highlights' innings tabs, the start-of-match line first in the table, and the row template
        /// with each half's over, ball, icon and name parts; the statistics' bars; the tactics' team tabs, the mode parts, the
        /// row template (a button with its status icon) and the field's pawn and spots; the ratings' row template.
        /// </summary>
        static void TabbedMatchReportPrefab()
        {
            var popup = Popup<MatchReportPopup>();
            if (popup.GetComponent<ToggleGroup>() != null) return;
            var group = popup.gameObject.AddComponent<ToggleGroup>();
            foreach (var (tab, content, view) in new[] { ("overviewToggle", "overviewReportContent", typeof(OverviewReportContent)),
                ("hilightToggle", "hilightsReportContent", typeof(HilightsReportContent)), ("statisticToggle", "statisticsReportContent", typeof(StatisticsReportContent)),
                ("tacticsToggle", "tacticsReportContent", typeof(TacticsReportContent)), ("ratingsToggle", "ratingsReportContent", typeof(RatingsReportContent)),
                ("fansToggle", "fansReportContent", typeof(FanContent)) })
            {
                var toggle = Field<Toggle>(popup, tab);
                toggle.group = group;
                Child<Text>(toggle, "Label");
                Engine.Wire(toggle.onValueChanged, popup, "SetSwitchContent");
                Engine.Wire(toggle.onValueChanged, popup, "SetTabContentStatus");
                Field<RectTransform>(popup, content).gameObject.AddComponent(view);
            }
            Deepen(popup.gameObject);

            var overview = popup.GetComponentInChildren<OverviewReportContent>(true);
            for (int i = 1; i <= 4; i++)
            {
                var comment = Field<RectTransform>(overview, "commentNode" + i);
                Child<Text>(comment, "Text");
                Child<Image>(comment, "ThumbIcon");
            }
            overview.itemOverviewReportIcon = new[] { "moneyIcon", "healIcon", "moraleIcon", "restIcon", "tokenIcon" }.Select(n => Child<Image>(overview, n).gameObject).ToArray();

            var hilights = popup.GetComponentInChildren<HilightsReportContent>(true);
            StatusTabs(hilights, "inningTabs", "firstInningToggle", "secondInningToggle", "superOverToggle");
            Part(hilights, "startMatchNode").SetParent(Part(hilights, "hilightsTableContent"), false);
            var row = Field<ReportHilightsNode>(hilights, "hilightsReportNode");
            foreach (var half in new[] { "homeHilightNode", "awayHilightNode" }.Select(n => Part(row, n)))
            {
                var over = Node(Node(half, "OverGroup").transform, "OverButton").transform;
                Child<Text>(over, "OverText");
                Child<Text>(over, "BallText");
                for (int i = 1; i <= 2; i++)
                {
                    Child<Image>(Node(half, "IconGroup" + i).transform, "Icon");
                    var names = Node(half, "NameGroup" + i).transform;
                    Child<Text>(names, "NameText");
                    Child<Text>(names, "TransferNameText");
                }
            }
            Templates(hilights, "hilightsReportNode");

            var stats = popup.GetComponentInChildren<StatisticsReportContent>(true);
            StatBars(new[] { "statRuns", "statBoundaryFour", "statBoundarySix", "statAvgBattingStrikeRate", "statAvgEconomyRate", "statWicketsTaken",
                "statExtras", "statThirties", "statCenturies", "statRunRate" }.Select(n => Part(stats, n)));

            var tactics = popup.GetComponentInChildren<TacticsReportContent>(true);
            StatusTabs(tactics, "teamTabs", "homeTeamToggle", "awayTeamToggle");
            FieldParts(tactics);
            var player = Field<ReportPlayerNode>(tactics, "reportPlayerNode");
            player.gameObject.AddComponent<Button>();
            Engine.SetField(player, "playerStatusSprite", new List<Sprite> { Art<Sprite>("injured") });
            Templates(tactics, "reportPlayerNode");

            Templates(popup.GetComponentInChildren<RatingsReportContent>(true), "ratingsReportNode");
            Labels(popup.gameObject);
        }

        /// <summary>A view's cricket field (its fieldArea): the position spots and the pawn template, and the view's mode parts.</summary>
        static CricketField FieldParts(Component view)
        {
            var field = Field<CricketField>(view, "fieldArea");
            Spots(field.GetComponent<FieldArea>());
            Templates(field, "playerPosition");
            FieldModes(view);
            return field;
        }

        /// <summary>A field's mode parts: the regular button hidden (powerplay first), the status popup with its text, hidden until a mode button shows it for two seconds.</summary>
        static void FieldModes(Component owner)
        {
            Part(owner, "regularButton").gameObject.SetActive(false);
            var status = Part(owner, "StatusPopup");
            Child<Text>(status, "Text");
            status.gameObject.SetActive(false);
            Engine.SetField(owner, "waitSeconds", 2f);
        }

        /// <summary>A stat bar's parts: the two-tone bar (the away colour behind the home fill) and the two sides' figures.</summary>
        static void StatBars(IEnumerable<Transform> bars)
        {
            foreach (var bar in bars)
            {
                Child<Image>(Child<Image>(bar, "Bar"), "HomeBar");
                Child<Text>(bar, "AwayText");
                Child<Text>(bar, "HomeText");
            }
        }

        /// <summary>A view's own tabs (innings, teams): one group in a holder named group, each labelled and recolouring the tabs (SetTabContentStatus), the first on.</summary>
        static void StatusTabs(Component view, string group, params string[] tabs)
        {
            var holder = Node(view, group).AddComponent<ToggleGroup>();
            foreach (var tab in tabs)
            {
                var toggle = Field<Toggle>(view, tab);
                toggle.isOn = tab == tabs[0];
                toggle.transform.SetParent(holder.transform, false);
                toggle.group = holder;
                Child<Text>(toggle, "Label");
                Engine.Wire(toggle.onValueChanged, view, "SetTabContentStatus");
            }
        }

        /// <summary>
        /// The Fixtures page: each fixture list (the club's, a friend's, the matches now playing) a nested scroll view
        /// whose viewport holds its rows; the week header (a text) and the match row as templates. A row's date (a
        /// button: the time edit) with its edit icon, and its result (a text) or live mark, are the parts its states switch.
        /// </summary>
        static void FixturesPrefab()
        {
            var fixtures = Resources.Load<Fixtures>(nameof(Fixtures));
            if (fixtures.MyFixtureView.GetComponent<ScrollViewNested>() != null) return;
            foreach (var (view, type) in new[] { (fixtures.MyFixtureView, FixtureView.FixtureType.MyFixture),
                (fixtures.FriendFixtureView, FixtureView.FixtureType.FriendFixture), (fixtures.NowPlayingView, FixtureView.FixtureType.NowPlaying) })
            {
                view.Type = type;
                var scroll = view.gameObject.AddComponent<ScrollViewNested>();
                Object.DestroyImmediate(scroll.content.gameObject);
                scroll.content = view.Container;
                view.Container.SetParent(scroll.viewport, false);
            }
            Child<TextMeshProUGUI>(fixtures.WeekRowPrefab.transform, "weekText");
            var row = fixtures.MatchRowPrefab;
            row.dateNormalGroup.gameObject.AddComponent<Button>();
            foreach (var part in new Component[] { row.matchDateText, row.matchTimeText, row.iconEdit }) part.transform.SetParent(row.dateNormalGroup, false);
            row.editIcon.transform.SetParent(row.iconEdit, false);
            row.result.gameObject.AddComponent<TextMeshProUGUI>();
            Templates(fixtures, "WeekRowPrefab", "MatchRowPrefab");
            Deepen(fixtures.gameObject);
        }

        /// <summary>
        /// The Home prefab's cards: each card's parts under the state objects its code switches (the match, no-match and
        /// loading contents; the season's league and day groups), their titles outside them. The next match's preparation
        /// popup (hidden until its information button is tapped) holds its title and a group per need, each with its line,
        /// its button and count, and the button's confirm part with its text, count, confirm and cancel, hidden until the
        /// button is tapped (ShowPopup and HidePopup, as the prefab wires them).
        /// </summary>
        static void HomeStates(HomeMatchPreviewContent preview, HomeMatchReportContent report, HomeSeasonContent season)
        {
            HomeCard(preview, new[] { "titleText" }, "matchNotExistBadge", "preseasonDescriptionText");
            HomeCard(report, new[] { "titleText", "titleCompetitiveText" }, "matchReportUnavailableText");
            Move(Field<RectTransform>(season, "dayGroup"), season, "currentDay");
            Move(Field<RectTransform>(season, "leagueGroup"), season, "dayGroup", "currentPositionText", "currentThText", "currentTitleText", "GoToLeagueButton", "leagueTitleText");

            var popup = Field<RectTransform>(preview, "preparationPopup");
            Move(popup, preview, "preparationTitleText", "restPreparationGroup", "squadPreparationGroup", "moralePreparationGroup", "healthPreparationGroup");
            // It opens below its information button, both clear of the rest of the screen: a press outside them closes it.
            ((RectTransform)Part(preview, "informationButton")).anchoredPosition = new Vector2(300, 0);
            (popup.anchoredPosition, popup.sizeDelta) = (new Vector2(300, -300), new Vector2(600, 400));
            Move(Field<RectTransform>(preview, "squadPreparationGroup"), preview, "squadText", "ordersButton");
            foreach (var need in new[] { "rest", "morale", "health" })
            {
                var group = Field<RectTransform>(preview, need + "PreparationGroup");
                Move(group, preview, need + "Text", need + "Button", need + "ButtonText");
                var confirm = (RectTransform)Node(group, need + "Confirm").transform;
                Move(confirm, preview, need + "ConfirmText", need + "PopupText", need + "ConfirmButton", need + "CancelButton");
                confirm.gameObject.SetActive(false);
                Engine.Wire(Field<Button>(preview, need + "Button").onClick, preview, "ShowPopup", confirm);
                foreach (var close in new[] { "ConfirmButton", "CancelButton" }) Engine.Wire(Field<Button>(preview, need + close).onClick, preview, "HidePopup", confirm);
            }
            popup.gameObject.SetActive(false);
        }

        /// <summary>A home card: the no-match parts under matchNotExistContent, the rest (but its titles and state objects) under matchExistContent.</summary>
        static void HomeCard(Component card, string[] titles, params string[] noMatch)
        {
            Move(Field<RectTransform>(card, "matchNotExistContent"), card, noMatch);
            var exist = Field<RectTransform>(card, "matchExistContent");
            foreach (var part in Enumerable.Range(0, card.transform.childCount).Select(card.transform.GetChild).ToArray())
                if (!titles.Concat(new[] { "matchExistContent", "matchNotExistContent", "loadingContent" }).Contains(part.name)) part.SetParent(exist, false);
        }

        /// <summary>
        /// The League page: two pages in a snap scroll (fixtures, standings), the fixture list's day header (its day
        /// text) and row (its result and winner texts in its normal state), the standings' row with its five form slots
        /// (a tinted image and a letter each), the rows as templates.
        /// </summary>
        static void LeaguePrefab()
        {
            var league = Resources.Load<League>(nameof(League));
            if (league.GetComponent<ScrollRectSnap>() != null) return;
            var scroll = league.gameObject.AddComponent<ScrollViewNested>();
            Engine.SetField(league, "scrollViewNested", scroll);
            league.gameObject.AddComponent<ScrollRectSnap>();
            Engine.SetField(league, "pageNames", new List<string> { "fixture", "league" });
            var pages = (RectTransform)Node(league, "content").transform;
            scroll.content = pages;
            var matches = Child<LeagueMatchContent>(pages);
            Child<TextMeshProUGUI>(Field<GameObject>(matches, "weekRow").transform, "Text");
            var matchRow = Field<LeagueMatchRowNode>(matches, "matchRow");
            Move(Field<RectTransform>(matchRow, "normalGroup"), matchRow, "resultText", "homeTeamStatus", "awayTeamStatus");
            Templates(matches, "weekRow", "matchRow");
            var standings = Child<LeagueStandingContent>(pages);
            var row = Field<RectTransform>(standings, "standingNode").gameObject.AddComponent<LeagueStandingNode>();
            Templates(standings, "standingNode");
            var form = Field<RectTransform>(row, "formGroup");
            for (int i = 0; i < 5; i++) Child<TextMeshProUGUI>(Child<Image>(form, "form" + i), "Text");
            Engine.SetField(row, "formString", new List<string> { "W", "D", "L", "-" });
            Engine.SetField(row, "formColor", new List<Color> { new Color(0, 1, 0), new Color(.5f, .5f, .5f), new Color(1, 0, 0), new Color(1, 1, 1) });
            Deepen(league.gameObject);
            Labels(league.gameObject);
        }

        /// <summary>
        /// Each component under root whose serialized object fields were left null (below the blank fill's depth)
        /// gets them as the prefab would hold them: a child named after the field carrying the component.
        /// </summary>
        static void Deepen(GameObject root)
        {
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).ToArray())
                for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && !f.FieldType.IsAbstract
                            && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).All(s => s.FieldType != f.FieldType)))
                        {
                            var node = Node(c, f.Name);
                            f.SetValue(c, f.FieldType == typeof(GameObject) ? node : typeof(Transform).IsAssignableFrom(f.FieldType) ? (object)node.transform : node.AddComponent(f.FieldType));
                        }
        }
    }
}
