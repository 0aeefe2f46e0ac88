using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static TacticOption;

namespace Host
{
    public static partial class SceneData
    {
        /// <summary>
        /// The Squad page prefab: its scroll views on itself, and the table, tactic, sub-squad, expand, dropdown
        /// and save-panel parts it carries as children (single instances the code reaches by field or Instance).
        /// </summary>
        static partial void SquadScenes()
        {
            // The jersey canvas holds the main canvas, where a dragged player's shirt is drawn.
            var ui = Find<UIManager>();
            if (ui.JerseyCanvas == null) Node((ui.JerseyCanvas = Node(ui, "JerseyCanvas")).transform, "mainCanvas");

            var squad = Resources.Load<Squad>(nameof(Squad));
            if (squad.GetComponent<ScrollViewNested>() != null) return;
            squad.gameObject.AddComponent<ScrollViewNested>();
            squad.gameObject.AddComponent<ScrollRectSnap>();
            Engine.SetField(squad, "pageNames", new List<string> { "squad", "prepare_squad", "tactics" });
            // The table's width: narrow beside the field (as the page opens) or the whole screen wide, where the field hides.
            squad.TableExpandPage.MinWidth = 640;
            squad.TableExpandPage.MaxWidth = Screen.width;
            ((RectTransform)squad.TableExpandPage.transform).sizeDelta = new Vector2(squad.TableExpandPage.MinWidth, 0);
            var table = squad.TablePage = Child<TablePage>(squad);
            table.tableViewport.gameObject.AddComponent<ScrollViewNested>();
            var field = table.GetComponentInChildren<SquadFieldContent>(true);
            Engine.SetField(field, "zoomIconList", new List<Sprite> { Art<Sprite>("zoomOut"), Art<Sprite>("zoomIn") });
            var area = field.FieldArea;
            Engine.SetField(area, "_receiveEvents", true); // the squad's field takes drops on its spots
            Spots(area);
            // The gap in the table between the line-up's rows and the reserves'.
            Engine.SetField(table, "Spacing", new[] { Node(table.transform.Find("tableContent"), "spacing").transform });
            // The shirt drawn for each player on the field and for the dragged one (whose player object is its own).
            foreach (var shirt in new[] { "playerEntityPrefab", "shirtTemplatePrefab" })
                table.transform.Find(shirt).gameObject.AddComponent<SetJerseyTemplate>();
            var dragged = table.transform.Find("shirtTemplatePrefab").GetComponent<ShirtTemplate>();
            Object.DestroyImmediate(dragged.PlayerEntity.gameObject);
            Engine.SetField(dragged, "_playerEntity", dragged.GetComponent<PlayerEntity>());
            // A row's condition bar colours, from full (0) to spent (4).
            Engine.SetField(table.transform.Find("squadPlayerNode").GetComponent<SquadPlayerNode>(), "conditionColor",
                ConditionColours());
            // The row and shirt templates are kept in an inactive holder, as prefab assets are.
            Templates(table, "squadPlayerNode", "playerEntityPrefab", "shirtTemplatePrefab");

            var tactics = squad.TacticPage = Child<TacticPage>(squad);
            var mentality = new List<TacticOptions> { TacticOptions.VeryOffensive, TacticOptions.Offensive, TacticOptions.Normal, TacticOptions.Defensive, TacticOptions.VeryDefensive };
            Tactic(tactics.Toss_Decision, TacticList.TossDecision, new List<TacticOptions> { TacticOptions.Random, TacticOptions.Bat, TacticOptions.Bowl });
            Tactic(tactics.Batting_Mentality, TacticList.BattingMentality, mentality.Append(TacticOptions.Running).ToList());
            Tactic(tactics.Bowling_Mentality, TacticList.BowlingMentality, mentality.ToList());
            Tactic(tactics.Fielding_Mentality, TacticList.FieldingMentality, mentality.ToList());

            // The batting and bowling lists: the field's other side (its switcher's second content, hidden until switched to,
            // by its button or by the page's starting mode), a slot per batting place and per bowler, each list in the group
            // that its tab (one toggle group) shows.
            var switcher = Field<ContentSwitch>(field, "switcher");
            Object.DestroyImmediate(switcher.content2.gameObject);
            switcher.content1 = (RectTransform)area.transform;
            var subs = squad.SubSquad = Child<SubSquadContent>(switcher, "SubSquad");
            subs.gameObject.SetActive(false);
            switcher.content2 = (RectTransform)subs.transform;
            Engine.Wire(Child<Button>(switcher, "switchButton").onClick, switcher, nameof(ContentSwitch.switchContent));
            var batting = Field<ScrollRect>(subs, "battingScrollRect");
            batting.transform.SetParent(Field<Transform>(subs, "batmenGroup"), false);
            var battingList = Field<Transform>(subs, "batmenContent");
            battingList.SetParent(batting.transform, false);
            Engine.SetField(subs, "batmenList", Enumerable.Range(1, 11).Select(i => Child<SubSquadItem>(battingList, "batter" + i)).ToList());
            Engine.SetField(subs, "bowlerList", Enumerable.Range(1, 5).Select(i => Child<SubSquadItem>(Field<Transform>(subs, "fielderGroup"), "bowler" + i)).ToList());
            Engine.SetField(subs, "bgList", subs.GetComponentsInChildren<SubSquadItem>(true).Select(item => { item.gameObject.AddComponent<CanvasGroup>(); return item.gameObject.AddComponent<Image>(); }).ToList());
            var tabs = subs.gameObject.AddComponent<ToggleGroup>();
            foreach (var tab in new[] { "bowlersToggle", "batsmenToggle" })
            {
                var toggle = Field<Toggle>(subs, tab);
                toggle.group = tabs;
                Engine.Wire(toggle.onValueChanged, subs, nameof(SubSquadContent.SwitchSubSquadContent));
            }

            // The table's columns: one dropdown row per kind of node.
            var columns = Child<SquadTableDropdown>(squad);
            columns.Mapping = new List<TablePage.NodeType> { TablePage.NodeType.General, TablePage.NodeType.Contract, TablePage.NodeType.Fame, TablePage.NodeType.Stats };
            columns.Dropdown.AddOptions(columns.Mapping.Select(m => m.ToString()).ToList());
            var columnRows = Field<SquadTableContent>(columns, "squadContent");
            Templates(columnRows, "playerNode");
            Child<SaveSquadPanel>(squad);
            // The popups are shown by the code for a moment: the field's mode status for two seconds.
            foreach (var popup in new[] { "StatusPopup", "successfulPopup" })
            {
                Child<TextMeshProUGUI>(squad.transform.Find(popup), "Text");
                squad.transform.Find(popup).gameObject.SetActive(false);
            }
            Engine.SetField(squad, "waitSeconds", 2f);
            foreach (var toggle in squad.GetComponentsInChildren<Toggle>(true))
                if (toggle.GetComponentInChildren<TMP_Text>(true) == null) Child<TextMeshProUGUI>(toggle, "Text");
            Labels(squad.gameObject);
        }

        /// <summary>A row's condition bar colours, from full (0) to spent (4).</summary>
        static List<Color> ConditionColours() => new List<Color> { Color.green, Color.Lerp(Color.green, Color.yellow, 0.5f), Color.yellow, Color.Lerp(Color.yellow, Color.red, 0.5f), Color.red };

        /// <summary>A spot on the field per position, named as the position data names it: inner ring, outer ring, the rest.</summary>
        static void Spots(FieldArea area)
        {
            var spots = DataManager.Instance.Positions.ToLookup(p => p.PositionKey[0] == 'I' ? "innerFieldList" : p.PositionKey[0] == 'O' ? "outerFieldList" : "specialPositionList",
                p => Spot(area, p.Name));
            foreach (var list in new[] { "innerFieldList", "outerFieldList", "specialPositionList" })
                Engine.SetField(area, list, spots[list].ToList());
        }

        /// <summary>A spot on the field: its image and group, its label, and its glow, hit and no-place marks.</summary>
        static FieldPosition Spot(FieldArea area, string name)
        {
            var spot = Child<FieldPosition>(area, name);
            spot.gameObject.AddComponent<Image>();
            spot.gameObject.AddComponent<CanvasGroup>();
            Child<Text>(spot, "Text");
            foreach (var mark in new[] { "glow", "hit", "NoPlace" }) Child<Image>(spot, mark);
            return spot;
        }

        /// <summary>A tactic's dropdown and the choices it lists, in order.</summary>
        static void Tactic(TacticOption option, TacticList tactic, List<TacticOptions> options)
        {
            Engine.SetField(option, "tacticName", tactic);
            Engine.SetField(option, "optionsList", options);
        }
    }
}
