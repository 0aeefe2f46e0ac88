using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DrillType = TrainingSelectDrillsNode.DrillType;
using Intensity = TrainingDrillCardContent.Intensity;

namespace Host
{
    /// <summary>The training area's scene data (J7): the Training page, its popups, TrainingManager's quick programs, the ads' placements (J21).</summary>
    public static partial class SceneData
    {
        /// <summary>The drill cards, one per drill the stand-in server offers (seed.json, Drills): its name, its tab, its intensity.</summary>
        static readonly (string name, DrillType type, Intensity intensity)[] TrainingDrills =
        {
            ("Batting Nets", DrillType.Batting, Intensity.Medium), ("Bowling Nets", DrillType.Fielding, Intensity.Heavy),
            ("Fielding Practice", DrillType.Fielding, Intensity.Light), ("Fitness", DrillType.PhysicalMental, Intensity.Heavy),
            ("Match Tactics", DrillType.PhysicalMental, Intensity.Light),
        };

        /// <summary>The drills a session takes at most: the drop slots, the overview's drill nodes, the session's drill nodes.</summary>
        const int TrainingSlots = 5;

        /// <summary>The training bonuses the server keeps, one per drill: the bonuses page's bars and the report's.</summary>
        const int TrainingBonuses = 5;

        static partial void TrainingScenes()
        {
            // The quick programs: each item is one session's drills, by intensity (a drill of each intensity named is on a card).
            Find<TrainingManager>().QuickTrainPrograms = new[]
            {
                new TrainingManager.QuickTrainProgram { Name = "Light", Items = new[] { "Light, Light", "Light, Medium" } },
                new TrainingManager.QuickTrainProgram { Name = "Medium", Items = new[] { "Light, Medium, Heavy", "Medium, Light, Light" } },
                new TrainingManager.QuickTrainProgram { Name = "Hard", Items = new[] { "Heavy, Heavy, Medium, Light, Heavy", "Heavy, Medium, Heavy, Light, Heavy" } },
            };
            // The top bar's done button, hidden: the select-players page shows it.
            var done = Child<Button>(Find<TopMenu>(), "trainingDoneButton");
            Engine.SetField(Find<TopMenu>(), "trainingDoneButton", done);
            done.gameObject.SetActive(false);

            var training = Resources.Load<Training>(nameof(Training));
            if (training.GetComponentInChildren<TrainingMainContent>(true) != null) return;
            TrainingPage(training);
            TrainingPopups();
        }

        /// <summary>
        /// The Training page: the main page and, under subPageGroup, its six sub-pages, hidden until the main page opens one,
        /// each going back to the main page.
        /// </summary>
        static void TrainingPage(Training training)
        {
            var main = Field<RectTransform>(training, "mainPage").gameObject.AddComponent<TrainingMainContent>();
            var group = Field<RectTransform>(training, "subPageGroup");
            var physio = Child<TrainingPhysioCenterContent>(group, "physioCenterContent");
            var bonuses = Child<TrainingBonusesContent>(group, "bonusesContent");
            var start = Child<TrainingStartTrainingContent>(group, "startTrainingContent");
            var select = Child<TrainingSelectPlayerContent>(group, "selectPlayersContent");
            var drills = Child<TrainingSelectDrillsContent>(group, "selectDrillContent");
            var overview = Child<TrainingOverviewContent>(group, "overviewContent");
            foreach (var page in new Component[] { physio, bonuses, start, select, drills, overview })
            {
                Set(main, page.name, page.transform);
                if (page != overview) Set(page, "mainPage", main.transform);
                page.gameObject.SetActive(false);
            }

            // The main page: the amounts in the groups shown when there is one, the quick programs' buttons in their popup, the
            // reward button (an Image, its tap wired to RewardButtonAction) holding its ray and badge, the tooltip hidden.
            Under(main, "playersAmountGroup", "playersAmountText");
            Under(main, "drillsAmountGroup", "drillsAmountText");
            Under(main, "quickTrainingContent", "quickTrainingLightButton", "quickTrainingMediumButton", "quickTrainingHeavyButton");
            var reward = Field<Button>(main, "rewardButton");
            reward.gameObject.AddComponent<Image>();
            Engine.Wire(reward.onClick, main, nameof(TrainingMainContent.RewardButtonAction));
            Under(main, "RewardButtonNotification", "NotificationText");
            Under(main, "rewardButton", "RewardButtonRay", "RewardButtonNotification");
            Under(main, "ToolTipGroup", "ToolTipText");
            Field<RectTransform>(main, "ToolTipGroup").gameObject.SetActive(false);

            // Select players: the players' table scrolls, the Batting sort button, the select-all toggle sets every row.
            TrainingTable(select, "playerTableContent");
            TrainingSort(select, "sortButtonList", SortButtonType.Batting);
            TrainingRow(Field<TrainingSelectPlayerNode>(select, "playerNode"));
            Engine.Wire(Field<Toggle>(select, "selectAllToggle").onValueChanged, select, nameof(TrainingSelectPlayerContent.SetSelectAllToggle));

            // Select drills: the three tabs in one group, each showing its scroll of drill cards (a ScrollSnap each); a card (its
            // Toggle flips it, an Animator) per drill; the slots a card is dropped on; the dragged card (a CanvasGroup). The cards
            // lie in a row and the slots in another, apart, as the finger finds them.
            var tabs = Node(drills, "tabs").AddComponent<ToggleGroup>();
            foreach (var name in new[] { "battingToggle", "fieldingToggle", "physicalMentalToggle" })
            {
                var tab = Field<Toggle>(drills, name);
                tab.transform.SetParent(tabs.transform, false);
                tab.group = tabs;
                Engine.Wire(tab.onValueChanged, drills, nameof(TrainingSelectDrillsContent.SetSwitchContent));
            }
            var scrolls = new Dictionary<DrillType, ScrollRect>
            {
                [DrillType.Batting] = Field<ScrollRect>(drills, "battingContent"), [DrillType.Fielding] = Field<ScrollRect>(drills, "fieldingContent"),
                [DrillType.PhysicalMental] = Field<ScrollRect>(drills, "physicalMentalContent"),
            };
            foreach (var scroll in scrolls.Values)
            {
                scroll.content = (RectTransform)Node(scroll, "content").transform;
                scroll.gameObject.AddComponent<ScrollSnap>();
            }
            var cards = TrainingDrills.Select(d =>
            {
                var card = Child<TrainingDrillCardContent>(scrolls[d.type].content, d.name.Replace(" ", ""));
                (card.drillName, card.drillType, card.intensity) = (d.name, d.type, d.intensity);
                ((RectTransform)card.transform).anchoredPosition = new Vector2(200 * card.transform.GetSiblingIndex(), 300);
                Engine.Wire(card.gameObject.AddComponent<Toggle>().onValueChanged, card, nameof(TrainingDrillCardContent.PlayFlipAnimation));
                card.gameObject.AddComponent<Animator>();
                return card;
            }).ToList();
            Set(drills, "firstCard", cards[0]);
            var slots = Node(drills, "slots");
            Engine.SetField(drills, "dropAreas", Enumerable.Range(1, TrainingSlots).Select(i =>
            {
                var slot = (RectTransform)Node(slots.transform, "slot" + i).transform;
                slot.anchoredPosition = new Vector2(200 * (i - 1), -300);
                return slot;
            }).ToArray());
            var dragged = Template(Field<TrainingSelectDrillsNode>(drills, "drillNode"));
            dragged.gameObject.AddComponent<CanvasGroup>();
            TrainingNone(dragged, "drillCard");

            // Overview: the players' table scrolls, the Batting sort button, a drill node per slot, each in a Button that opens
            // the drills (shown only: no close button).
            TrainingNone(overview, "mainContent");
            TrainingTable(overview, "tableContent");
            TrainingSort(overview, "sortButtonList", SortButtonType.Batting);
            TrainingRow(Field<TrainingOverviewNode>(overview, "playerNode"));
            Engine.SetField(overview, "drillsNodeList", Enumerable.Range(1, TrainingSlots).Select(i =>
            {
                var node = Child<TrainingSelectDrillsNode>(Child<Button>(overview, "drill" + i), "drillNode");
                TrainingNone(node, "drillCard");
                TrainingNone(node, "closeButton");
                return node;
            }).ToList());

            // The session: a drill node per slot (an Animator), whose gains are rows made in its Content (a vertical layout) from
            // its row template (a horizontal layout and an Animator): the gain's text, a speciality icon and text, a role mark.
            Engine.SetField(start, "drillList", Enumerable.Range(1, TrainingSlots).Select(i =>
            {
                var drill = Child<StartTrainingDrillNode>(start, "drill" + i);
                drill.gameObject.AddComponent<Animator>();
                Field<RectTransform>(drill, "Content").gameObject.AddComponent<VerticalLayoutGroup>();
                var row = Template(Field<RectTransform>(drill, "attributeNode"));
                row.gameObject.AddComponent<HorizontalLayoutGroup>();
                row.gameObject.AddComponent<Animator>();
                Child<TextMeshProUGUI>(row, "Text");
                Child<TextMeshProUGUI>(Child<Image>(row, "Specialty"), "SpecialityText");
                Node(row, "Role");
                return drill;
            }).ToList());

            // A tap on the session skips its animation to the report.
            Engine.Wire(start.gameObject.AddComponent<Button>().onClick, start, "SkipAllAnimation");

            // Bonuses: a percent and a bar per training bonus.
            var bars = Enumerable.Range(1, TrainingBonuses).Select(i => Node(bonuses, "bonus" + i).transform).ToList();
            Engine.SetField(bonuses, "percentTextList", bars.Select(b => Child<TextMeshProUGUI>(b, "percentText")).ToList());
            Engine.SetField(bonuses, "percentBarList", bars.Select(b => Child<Image>(b, "percentBar")).ToList());

            // Physio centre: its ad's placement; the players' table (a row is a Button and an Image, its packs' group an Image);
            // the Condition sort button; the confirm panel holding its texts and buttons.
            Engine.SetField(physio, "AdsPlacement", "PhysioCenter_RestPack");
            var physioRow = TrainingRow(Field<TrainingPhysioCenterNode>(physio, "physioCenterNode"));
            physioRow.gameObject.AddComponent<Image>();
            Field<RectTransform>(physioRow, "restAmountGroup").gameObject.AddComponent<Image>();
            TrainingSort(physio, "tableButtonList", SortButtonType.Condition);
            Under(physio, "hireContent", "hireButton", "hireCancelButton", "hireDescriptionText", "hireValueText", "VdoButton");
        }

        /// <summary>The popups of the training page: tired players, the report, the reward; and the star-up popup's stars.</summary>
        static void TrainingPopups()
        {
            // Tired players: its ad's placement, the row template, its table's Condition sort button.
            var tired = Popup<TiredPlayerPopup>();
            TrainingNone(tired, "mainContent");
            Engine.SetField(tired, "AdsPlacement", "TiredPlayers_RestPack");
            TrainingRow(Field<TrainingTiredPlayerNode>(tired, "playerNode"));
            Child<SortingButton>(tired, "ConditionSortButton").buttontype = SortButtonType.Condition;

            // The report: the players' table scrolls (the Custom sort button orders it); each row's gains in the group that shows
            // them; a bar, percent and title per training bonus.
            var report = Popup<TrainingReportPopup>();
            TrainingNone(report, "mainContent");
            TrainingTable(report, "tableContent");
            TrainingSort(report, "sortingList", SortButtonType.Custom);
            var performance = Field<UINodePerformance>(TrainingRow(Field<TrainingReportNode>(report, "playerNode")), "uiNodePerformance");
            Under(performance, "performanceAttributeGroup", "attributes1Text", "attributes2Text", "moreText");
            Under(performance, "performanceRolesGroup", "oldRoleGroup", "newRoleGroup", "rolePercentText", "roleBarProgress", "roleProgressText");
            Under(performance, "performanceSpecialtyGroup", "oldSpecGroup", "newSpecGroup", "specialityBarProgress", "specialityProgressText", "specialityPercentText");
            Engine.SetField(report, "drillNodeGroups", Enumerable.Range(1, TrainingBonuses).Select(i =>
            {
                var node = Node(report, "drill" + i).transform;
                return new TrainingReportPopup.DrillNodeGroup { bar = Child<Image>(node, "bar"), percentText = Child<Text>(node, "percentText"), titleText = Child<Text>(node, "titleText") };
            }).ToList());

            // The reward: three sponsor cards (a Toggle that picks it, wired to SetToggleState; an Animator; the reward icons in
            // SponsorCardNode.SetData's order; its face in its container), and the template of the picked card's copy.
            var rewardPopup = Popup<TrainingRewardPopup>();
            TrainingNone(rewardPopup, "mainContent");
            Engine.SetField(rewardPopup, "cardList", Enumerable.Range(1, 3).Select(i =>
            {
                var card = Child<SponsorCardNode>(rewardPopup, "card" + i);
                Engine.Wire(card.gameObject.AddComponent<Toggle>().onValueChanged, rewardPopup, nameof(TrainingRewardPopup.SetToggleState));
                card.gameObject.AddComponent<Animator>();
                Engine.SetField(card, "RewardSpriteList", new[] { "Cash", "HealthPack", "MoralePack", "RestPack", "Token" }.Select(r => Art<Sprite>("reward" + r)).ToList());
                Under(card, "container", "sponsorLogo", "rewardIcon", "rewardReflect", "rewardAmountText", "sponsorNameText");
                return card;
            }).ToList());
            Template(Field<SponsorCardNode>(rewardPopup, "cardTemplate")).gameObject.AddComponent<Animator>();
        }

        /// <summary>A table's content inside the ScrollRect the code scrolls.</summary>
        static void TrainingTable(Component owner, string content)
        {
            var scroll = Child<ScrollRect>(owner, "tableScroll");
            scroll.content = Field<RectTransform>(owner, content);
            scroll.content.SetParent(scroll.transform, false);
        }

        /// <summary>A table's sort button of that type (a child, found by the code), and the list that names it.</summary>
        static void TrainingSort(Component owner, string list, SortButtonType type)
        {
            var sort = Child<SortingButton>(owner, type + "SortButton");
            sort.buttontype = type;
            Engine.SetField(owner, list, new List<SortingButton> { sort });
        }

        /// <summary>A row template: a Button (a tap opens the player), its condition bar's colours from full (0) to spent (4), kept hidden.</summary>
        static T TrainingRow<T>(T row) where T : Component
        {
            if (row.GetComponent<Button>() == null) row.gameObject.AddComponent<Button>();
            Engine.SetField(row, "conditionColor", ConditionColours());
            return Template(row);
        }

        /// <summary>
        /// A field the prefab leaves empty, which the code sets itself: the blank the fill made there is removed and the field
        /// left None, so the fill of each copy leaves it alone and no stray copy of the component wakes beside the real one.
        /// </summary>
        static void TrainingNone(Component owner, string field)
        {
            var blank = Field<Component>(owner, field);
            if (blank) Object.DestroyImmediate(blank.gameObject);
            Engine.SetField(owner, field, null);
        }
    }
}
