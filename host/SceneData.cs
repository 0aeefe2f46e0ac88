using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The MainScene data that the scene's managers hold (lookup lists of art by id), as blank placeholders,
    /// and the parts the Home page prefab carries besides Home itself.
    /// </summary>
    public static class SceneData
    {
        public static void MainScene()
        {
            HomePrefab();

            // The menu icons, keyed by the page names (Page).
            var pages = typeof(Page).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null));
            Engine.SetField(Find<SpriteManager>(), "iconSprites",
                pages.Select(p => new SpriteManager.SpriteData { key = p, sprite = Art(p) }).ToArray());

            // One badge per club tier, "1".."9" (tier 8 inside the world top 100 shows badge "9").
            Engine.SetField(Find<ClubFameBadgeManager>(), "clubFameLevelList", Enumerable.Range(1, 9).Select(i =>
                new ClubFameBadgeManager.ClubFameBadgeLevelList { id = i.ToString(), fameBadgeLowres = Art("badge" + i), fameBadgeHighres = Art("badge" + i) }).ToList());

            Engine.SetField(Find<FlagManager>(), "defaultFlag", Art("defaultFlag"));
            Find<TutorialManager>().gameObject.AddComponent<HutongGames.PlayMaker.PlayMakerFSM>();
        }

        /// <summary>The Home prefab: a ScrollRect on itself and its sub-views as children (Resources.Load gives the same template each time).</summary>
        static void HomePrefab()
        {
            var home = Resources.Load<Home>(nameof(Home));
            if (home.GetComponent<ScrollRect>() != null) return;
            Engine.SetField(home, "scrollRect", home.gameObject.AddComponent<ScrollRect>());
            Child<HomeMatchPreviewContent>(home);
            Child<HomeMatchReportContent>(home);
            Child<HomeSeasonContent>(home);
            Child<HomeCup>(home);
        }

        static void Child<T>(Component parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<T>();
        }

        static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        static Sprite Art(string name) => Resources.Load<Sprite>(name);
    }
}
