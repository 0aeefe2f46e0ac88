using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The data the scenes' objects hold that the blank fill can't give: lookup lists of art by id (blank
    /// placeholders), and the parts a prefab carries on itself or as children that the code looks for.
    /// </summary>
    public static partial class SceneData
    {
        /// <summary>
        /// Preset kits and crests (a jersey or emblem without parts is drawn from art kept by id): the ids the
        /// stand-in server's world gives its clubs ("kit_"/"crest_" + club) and sells as premium (stubs/GameServer/seed.json).
        /// </summary>
        static readonly string[] PresetKits = { "rovers", "harbour_hawks", "valley_vipers", "northgate_knights" };
        static readonly string[] PremiumJerseys = { "kit_premium_gold" }, PremiumEmblems = { "crest_premium_star" };

        /// <summary>Custom kit parts by id, as the server's part lists name them.</summary>
        static readonly string[] JerseyShapes = { "shape_classic", "shape_vneck" }, JerseyPatterns = { "pattern_plain", "pattern_stripes" };
        static readonly string[] EmblemShapes = { "eshape_shield", "eshape_round" }, EmblemPatterns = { "epattern_plain", "epattern_split" };
        static readonly string[] Symbols = { "symbol_bat", "symbol_lion" }, SymbolColours = { "scolor_white", "scolor_black" };

        /// <summary>The sounds the code plays by name; the BGM ones loop.</summary>
        static readonly string[] Music = { "bgm", "bgm_live" };
        static readonly string[] Effects = { "click", "toggle", "fade", "congrat", "trumpet", "training_cheer", "training_whistle_short", "training_batting" };

        /// <summary>
        /// Splash: the DontDestroyOnLoad SoundManager's sound list and its pool of audio sources; the download controller's
        /// popups closed until the game opens them (the network error popup by activating it, the move-app popup by showing
        /// its container, which holds its content).
        /// </summary>
        public static void Splash()
        {
            var sound = Find<SoundManager>();
            sound.sourcesPool = new List<AudioSource> { sound.gameObject.AddComponent<AudioSource>() };
            sound.sounds = Music.Select(n => new SoundManager.Sound { name = n, clip = Art<AudioClip>(n), type = SoundManager.SoundType.BGM, loopForever = true })
                .Concat(Effects.Select(n => new SoundManager.Sound { name = n, clip = Art<AudioClip>(n) })).ToList();
            var download = Find<DownloadingAssetController>();
            var error = Child<NetworkErrorAssetBundlePopup>(download, "networkErrorPopup");
            error.gameObject.SetActive(false);
            Engine.SetField(download, "networkErrorPopup", error);
            var migrate = Child<MigrateAppPopup>(download, "migrateAppPopup");
            Engine.SetField(download, "migrateAppPopup", migrate);
            Deepen(migrate.gameObject);
            Under(migrate, "content", "titleText", "infoText1", "infoText2", "gotoStoreButton");
            Under(migrate, "gotoStoreButton", "gotoStoreButtonText");
            Under(migrate, "container", "content");
            Part(migrate, "container").gameObject.SetActive(false);
        }

        // The scene data of each area of the game, each in a file of its own (SceneData.<Area>.cs).
        static partial void SquadScenes();
        static partial void MarketScenes();
        static partial void MatchScenes();
        static partial void ClubScenes();
        static partial void ServiceScenes();
        static partial void LiveScenes();
        static partial void AgencyScenes();
        static partial void TrainingScenes();
        static partial void CupScenes();

        public static void MainScene()
        {
            HomePrefab();
            SquadScenes();
            MarketScenes();
            MatchScenes();
            ClubScenes();
            ServiceScenes();
            LiveScenes();
            AgencyScenes();
            TrainingScenes();
            CupScenes();

            // The menu icons, keyed by the page names (Page, and the agency page that MainMenu names); each menu button's
            // notification badge is an Image.
            var pages = typeof(Page).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null)).Append(Find<MainMenu>().agencyPageName);
            Engine.SetField(Find<SpriteManager>(), "iconSprites",
                pages.Select(p => new SpriteManager.SpriteData { key = p, sprite = Art<Sprite>(p) }).ToArray());
            foreach (var button in Find<MainMenu>().GetComponentsInChildren<MainMenuButton>(true))
            {
                var group = Child<Image>(button, "notificationGroup");
                Engine.SetField(button, "notificationGroup", group.transform);
                Engine.SetField(button, "notificationText", Child<Text>(group, "notificationText"));
            }

            // The menu's backdrop message: its text inside it, hidden until the code shows it.
            var backdrop = Node(Find<MainMenu>(), "backdropPopup");
            Engine.SetField(Find<MainMenu>(), "backdropPopupText", Child<Text>(backdrop.transform, "backdropPopupText"));
            Engine.SetField(Find<MainMenu>(), "backdropPopup", backdrop.transform);
            backdrop.SetActive(false);

            // One badge per club tier, "1".."9" (tier 8 inside the world top 100 shows badge "9").
            Engine.SetField(Find<ClubFameBadgeManager>(), "clubFameLevelList", Enumerable.Range(1, 9).Select(i =>
                new ClubFameBadgeManager.ClubFameBadgeLevelList { id = i.ToString(), fameBadgeLowres = Art<Sprite>("badge" + i), fameBadgeHighres = Art<Sprite>("badge" + i) }).ToList());

            // The top bar's menu badge shows its count in a text inside it.
            var top = Find<TopMenu>();
            var badge = Node(top, "menuIconNotificationGroup");
            Child<Text>(badge.transform, "Text");
            Engine.SetField(top, "menuIconNotificationGroup", badge);
            // The top bar's info button opens the help for the page on screen: a panel (help art) per page that it lists.
            var tutorial = Child<Button>(top, "tutorialButton");
            Engine.SetField(top, "tutorialButton", tutorial);
            Engine.SetField(top.gameObject.AddComponent<InfoPopupButton>(), "infoButton", tutorial);
            var info = Popup<InfoPopup>();
            Engine.SetField(info, "pageInfos", new[] { "home", "squad", "training", "fixture", "club", "finance", "ground", "club_shop", "transfer", "agency" }
                .Select(p => (RectTransform)Child<Image>(info, p).transform).ToList());

            // The jersey capture rig (a Camera field would get the main camera from the blank fill).
            var jerseys = Find<JerseyManager>();
            jerseys.jerseyCaptureCamera = Child<Camera>(jerseys, "jerseyCaptureCamera");
            jerseys.JerseyCustomList = JerseyShapes.Select(s => new JerseyManager.JerseyShapeList
            {
                ShapeId = s, Shape = new JerseyShape { ShapeHighlight = Art<Sprite>(s), ShapeShadow = Art<Sprite>(s) },
                ShapePatternList = JerseyPatterns.Select(p => new JerseyManager.JerseyPatternList
                    { PatternId = p, Pattern = new JerseyPattern { PrimaryPattern = Art<Sprite>(p), SecondaryPattern = Art<Sprite>(p) } }).ToList(),
            }).ToList();
            // Preset art: the ids above, and the kit and crest the user's club wears at login (a club registered here gets its own).
            var club = UserManager.Instance.ClubData;
            Engine.SetField(jerseys, "JerseyNonCustomList", PresetKits.Select(k => "kit_" + k).Concat(PremiumJerseys).Union(club.Jerseys.Keys)
                .Select(id => new JerseyManager.JerseyNonCustom { Id = id, ShirtPattern = Art<Sprite>(id) }).ToList());

            var emblems = Find<EmblemManager>();
            emblems.EmblemCustomList = EmblemShapes.Select(s => new EmblemManager.EmblemShapeList
            {
                ShapeId = s, Shape = new EmblemShape { ShapeHighlight = Art<Sprite>(s), ShapeShadow = Art<Sprite>(s), ShapeFrame = Art<Sprite>(s) },
                ShapePatternList = EmblemPatterns.Select(p => new EmblemManager.EmblemPatternList
                    { PatternId = p, Pattern = new EmblemPattern { PrimaryPattern = Art<Sprite>(p), SecondaryPattern = Art<Sprite>(p) } }).ToList(),
            }).ToList();
            emblems.Symbol = Symbols.Select(s => new EmblemManager.EmblemSymbolList
            {
                SymbolId = s,
                SymbolColor = SymbolColours.Append("001").Select(c => new EmblemManager.SymbolList { PartId = c, SymbolSprite = Art<Sprite>(s + "_" + c) }).ToList(),
            }).ToList();
            // The emblem editor starts from no symbol ("000", its NoSymbolId) in symbol colour "001".
            Engine.SetField(emblems, "NonSymbolId", "000");
            Engine.SetField(emblems, "EmblemUniqueList", PresetKits.Select(k => "crest_" + k).Concat(PremiumEmblems).Union(club.Emblems.Keys)
                .Select(id => new EmblemManager.EmblemUnique { Id = id, UniquePattern = Art<Sprite>(id) }).ToList());

            // A sticker per achievement the game was told of at login.
            Find<StickerManager>().achievement = DataManager.Instance.Achievements.Select(a => new StickerManager.AchievemntList
                { achievementId = a.ID, achievementStickerSprite = Art<Sprite>("sticker" + a.ID), shelfStickerSprite = Art<Sprite>("shelf" + a.ID) }).ToList();

            Engine.SetField(Find<SponsorManager>(), "sponsorList", Enumerable.Range(1, 3).Select(i =>
                new SponsorManager.SponsorList { id = i.ToString(), name = "Sponsor " + i, sponsorLogo = Art<Sprite>("sponsor" + i) }).ToList());

            Engine.SetField(Find<FlagManager>(), "defaultFlag", Art<Sprite>("defaultFlag"));
            Find<TutorialManager>().gameObject.AddComponent<PlayMakerFSM>();

            // Popups come from the ui_prefabs bundle, a new copy at each load, so those whose data the code reads
            // are made here, while the scene loads (before any wakes), under UIManager's popup canvas, and shaped.
            var ui = Find<UIManager>();
            ui.canvas = Node(ui, "canvas");
            // Each popup's window, under its overlay as a prefab holds it, as big as the screen: a press on the popup's own
            // content falls inside it and leaves the popup open (BasePopup.HideIfClickedOutside).
            var overlayField = typeof(BasePopup).GetField("BlackOverlay", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var type in typeof(BasePopup).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BasePopup)) && !t.IsAbstract))
            {
                var overlay = ((Image)overlayField.GetValue(Resources.Load<GameObject>(type.Name).GetComponent(type))).transform;
                if (overlay.childCount == 0) ((RectTransform)Node(overlay, "window").transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            }
            DailyRewardPopup((DailyRewardPopup)ui.CreatePopup(nameof(DailyRewardPopup)));
            var facebook = ui.CreatePopup(nameof(ConnectFacebookCompletePopup));
            Engine.SetField(facebook, "messageText", Enumerable.Range(1, 2).Select(i => Child<TextMeshProUGUI>(facebook, "messageText" + i)).ToArray());
        }

        /// <summary>A node (with its animator) and a reward sprite per day of the daily reward, and the animated claim panel.</summary>
        static void DailyRewardPopup(DailyRewardPopup popup)
        {
            var days = Enumerable.Range(0, DataManager.Instance.DailyRewardData.RewardConfig.Count);
            Engine.SetField(popup, "rewardList", days.Select(d =>
            {
                var node = Child<DailyRewardNode>(popup, "day" + (d + 1));
                node.gameObject.AddComponent<Animator>();
                return node;
            }).ToList());
            Engine.SetField(popup, "rewardSpriteList", days.Select(d => Art<Sprite>("dailyReward" + (d + 1))).ToList());
            Engine.SetField(popup, "claimRewardPanel", Child<Animator>(popup, "claimRewardPanel").gameObject);
        }

        /// <summary>
        /// The Home prefab: a ScrollRect on itself, its sub-views as children (each one's parts under the states it
        /// switches: HomeStates), a label in each button (Resources.Load gives the same template each time, so this
        /// is done once, before any Instantiate).
        /// </summary>
        static void HomePrefab()
        {
            var home = Resources.Load<Home>(nameof(Home));
            if (home.GetComponent<ScrollRect>() != null) return;
            Engine.SetField(home, "scrollRect", home.gameObject.AddComponent<ScrollRect>());
            var preview = Child<HomeMatchPreviewContent>(home);
            var report = Child<HomeMatchReportContent>(home);
            Engine.SetField(report, "itemMatchIcons", new[] { "cash", "health", "morale", "rest", "token" }.Select(n => Node(report, n + "Icon")).ToArray());
            var season = Child<HomeSeasonContent>(home);
            Child<HomeCup>(home);
            HomeStates(preview, report, season);
            Labels(home.gameObject);
        }

        /// <summary>A text label under each button that has none (code sets a button's first text).</summary>
        static void Labels(GameObject root)
        {
            foreach (var button in root.GetComponentsInChildren<Button>(true))
                if (button.GetComponentInChildren<TMP_Text>(true) == null) Child<TextMeshProUGUI>(button, "Text");
        }

        static T Child<T>(Component parent, string name = null) where T : Component => Node(parent, name ?? typeof(T).Name).AddComponent<T>();

        static GameObject Node(Component parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The object a field of a prefab's component points at (a GameObject or a component), by its transform.</summary>
        static Transform Part(Component owner, string field) => Field<Object>(owner, field) is GameObject go ? go.transform : Field<Component>(owner, field).transform;

        /// <summary>Puts the objects of owner's fields under parent.</summary>
        static void Move(Component parent, Component owner, params string[] fields)
        {
            foreach (var field in fields) Part(owner, field).SetParent(parent.transform, false);
        }

        /// <summary>Puts the objects of owner's fields under the object of another of its fields (the group that holds them).</summary>
        static void Under(Component owner, string group, params string[] parts) => Move(Part(owner, group), owner, parts);

        /// <summary>The row and part templates (owner's fields) that the code copies, kept as prefab assets are: active, under an inactive holder in owner.</summary>
        static void Templates(Component owner, params string[] fields)
        {
            var holder = owner.transform.Find("templates") ?? Node(owner, "templates").transform;
            holder.gameObject.SetActive(false);
            Move(holder, owner, fields);
        }

        /// <summary>A template the code copies, as a prefab asset is: active itself, under an inactive holder beside it.</summary>
        static T Template<T>(T template) where T : Component
        {
            var holder = Node(template.transform.parent, "templates");
            holder.SetActive(false);
            template.transform.SetParent(holder.transform, false);
            template.gameObject.SetActive(true);
            return template;
        }

        /// <summary>The newest in the scene (an older one kept across scene loads comes first).</summary>
        static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().Last();

        static T Art<T>(string name) where T : Object => Resources.Load<T>(name);
    }
}
