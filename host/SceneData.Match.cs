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
            // The report popups: a label in each tab toggle, and the parts their nested views hold that the blank
            // fill leaves out below its depth (kit and crest images, the tab pages' own parts).
            foreach (var name in new[] { nameof(MatchReportNewPopup) })
            {
                var popup = Resources.Load<GameObject>(name);
                var toggles = popup.GetComponentsInChildren<Toggle>(true);
                if (toggles.Any(t => t.GetComponentInChildren<TMP_Text>(true) != null)) continue;
                Deepen(popup);
                foreach (var toggle in toggles) Child<TextMeshProUGUI>(toggle, "Label");
                Labels(popup);
            }

            LeaguePrefab();

            // The match preview: its nested parts (the pawns' animators), and each stat bar's two-tone bar and its two texts.
            var preview = Resources.Load<GameObject>(nameof(MatchPreviewPopup));
            var overview = preview.GetComponentInChildren<OverviewPreviewContent>(true);
            if (overview != null && overview.transform.Find("NRRStatBar/Bar") == null)
            {
                Deepen(preview);
                foreach (var bar in new[] { "NRRStatBar", "BatsmenStatBar", "FieldersStatBar" }.Select(n => overview.transform.Find(n)))
                {
                    Child<Image>(Child<Image>(bar, "Bar"), "HomeBar");
                    Child<Text>(bar, "AwayText");
                    Child<Text>(bar, "HomeText");
                }
                foreach (var tab in preview.GetComponentsInChildren<Toggle>(true)) Child<Text>(tab, "Label");
                Labels(preview);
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
        /// The League page: two pages in a snap scroll (fixtures, standings), the fixture list's day header and row,
        /// the standings' row with its five form slots (a tinted image and a letter each).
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
            Engine.SetField(matches, "weekRow", Child<TextMeshProUGUI>(matches, "weekRow").gameObject);
            var standings = Child<LeagueStandingContent>(pages);
            var row = Child<LeagueStandingNode>(standings, "standingNode");
            Engine.SetField(standings, "standingNode", row.transform);
            var form = Node(row, "formGroup");
            for (int i = 0; i < 5; i++) Child<TextMeshProUGUI>(Child<Image>(form.transform, "form" + i), "Text");
            Engine.SetField(row, "formGroup", form.transform);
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
