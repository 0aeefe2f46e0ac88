using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The three scenes the game loads, as the root objects each holds and the values the code reads
    /// from the scene (jobs.md, START). Everything else a scene would hold is filled blank by the engine.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Page keys of the menu buttons (Page; "agency" is named by MainMenu.agencyPageName) and the page class each button's prefab carries.</summary>
        static readonly (string page, Type type)[] Pages =
        {
            (Page.Home, typeof(Home)), (Page.Squad, typeof(Squad)), (Page.Training, typeof(Training)),
            (Page.Transfer, typeof(Transfer)), (Page.Fixtures, typeof(Fixtures)), (Page.League, typeof(League)),
            (Page.ChampionLeague, typeof(ChampionLeague)), (Page.Cup, typeof(CupContent)),
            (Page.Associations, typeof(Associations)), (Page.Club, typeof(Club)), (Page.Manager, typeof(Manager)),
            ("agency", typeof(Agency)), (Page.Finance, typeof(Finance)), (Page.Ground, typeof(Ground)), (Page.ClubShop, typeof(ClubShop)),
            (Page.Live, typeof(Live)), (Page.Option, typeof(Option)), (Page.Help, typeof(Help)),
        };

        public static void Register()
        {
            GlobalSettingsData();
            Engine.RegisterScene("Splash", Splash);
            Engine.RegisterScene("Loading", Loading);
            Engine.RegisterScene("MainScene", MainScene);
        }

        static T Root<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        /// <summary>The version canvas with its text, which Splash and Loading each hold.</summary>
        static void VersionCanvas()
        {
            var version = new GameObject(LoadingSceneController.versionCanvasName);
            new GameObject(LoadingSceneController.versionTextName).AddComponent<Text>().transform.SetParent(version.transform);
        }

        static void Splash()
        {
            VersionCanvas();
            Root<NetworkController>();
            Root<AnalyticManager>();
            Root<SoundManager>();
            Root<FacebookHelper>();
            Root<VideoAdsManager>();
            Root<Purchaser>();
            var popup = Root<LoadingAssetPopup>("LoadingPopup");
            var controller = Root<DownloadingAssetController>("DownloadingAssetsController");
            controller.loadingAssetPopup = popup;
            Root<GameStart>().loadingAssetPopup = popup;
            SceneData.Splash();
        }

        /// <summary>The UI root with its fly-icon animation curves, which are scene data.</summary>
        static void UIRoot()
        {
            var ui = Root<UIManager>();
            var fly = new GameObject("floatFlying").AddComponent<FloatFlying>();
            fly.transform.SetParent(ui.transform);
            var linear = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            Engine.SetField(fly, "animspeedCurve", new List<AnimationCurve> { linear });
            Engine.SetField(fly, "animoffsetCurve", linear);
            Engine.SetField(ui, "floatFlying", fly);
        }

        /// <summary>The font of each language, which the GlobalSettings prefab holds.</summary>
        public static void GlobalSettingsData()
        {
            var fonts = new List<GlobalSettings.FontData>();
            foreach (var lang in LocalizationManager.LanguageList.Keys)
                fonts.Add(new GlobalSettings.FontData { LangID = lang, Font = new Font { name = lang } });
            Engine.SetField(GlobalSettings.Instance, "FontList", fonts);
        }

        static void Loading()
        {
            VersionCanvas();
            UIRoot();
            Root<AuthenticationManager>();
            Root<LocalizationManager>();
            var register = Root<RegisterPanel>();
            // The first page: the manager's name (with the outline that marks it missing), its warning and the next button.
            var namePage = new GameObject("RegisterNamePanel");
            namePage.transform.SetParent(register.transform);
            var managerName = new GameObject("managerNameInputField");
            managerName.transform.SetParent(namePage.transform);
            managerName.AddComponent<Outline>();
            Engine.SetField(register, "managerNameInputField", managerName.AddComponent<InputField>());
            var nameWarning = new GameObject("managerNameWarningText").AddComponent<Text>();
            nameWarning.transform.SetParent(namePage.transform);
            nameWarning.gameObject.SetActive(false);
            Engine.SetField(register, "managerNameWarningText", nameWarning);
            var next = new GameObject("nextButton");
            next.transform.SetParent(namePage.transform);
            Engine.Wire(next.AddComponent<Button>().onClick, register, nameof(RegisterPanel.NextPage));
            var location = new GameObject("RegisterLocationPanel").AddComponent<RegisterLocationPanel>();
            location.transform.SetParent(register.transform);
            // The country dropdowns and the name and city fields carry the outline that marks a missing value.
            foreach (var (field, type) in new[] { ("playerCountryDropdown", typeof(Dropdown)), ("clubCountryDropdown", typeof(Dropdown)),
                ("nameInputField", typeof(InputField)), ("cityInputField", typeof(InputField)), ("clubCityInputfield", typeof(InputField)) })
            {
                var child = new GameObject(field);
                child.transform.SetParent(location.transform);
                child.AddComponent<Outline>();
                Engine.SetField(location, field, child.AddComponent(type));
            }
            // The warnings' messages, by language key: a missing field, and a club name already in use.
            var warning = new GameObject("warningText").AddComponent<Text>();
            warning.transform.SetParent(location.transform);
            Engine.SetField(location, "warningText", warning);
            var nameTaken = new GameObject("clubNameWarningText").AddComponent<Text>();
            nameTaken.transform.SetParent(location.transform);
            Engine.SetField(location, "clubNameWarningText", nameTaken);
            register.gameObject.AddComponent<LocalizeTextHelper>().textList = new List<LocalizeTextHelper.LocalizeTextData>
            {
                new LocalizeTextHelper.LocalizeTextData { text = nameWarning, key = "register_warning" },
                new LocalizeTextHelper.LocalizeTextData { text = warning, key = "register_warning" },
                new LocalizeTextHelper.LocalizeTextData { text = nameTaken, key = LocalizationKeys.Menu.same_name_warning },
            };
            register.gameObject.SetActive(false);
            Root<LoadingSceneController>().RegisterPanel = register;
        }

        static void MainScene()
        {
            // First, so its Start (which sets Instance) runs before MainMenu.Start opens Home, which uses it.
            Root<CompensationManager>();
            UIRoot();
            var menu = Root<MainMenu>();
            // The menu's list of buttons scrolls inside the menu's pager; its buttons are one group of tabs.
            new GameObject("menuScrollView").AddComponent<ScrollViewNested>().transform.SetParent(menu.transform);
            var group = menu.gameObject.AddComponent<ToggleGroup>();
            var buttons = new List<MainMenuButton>();
            foreach (var (page, type) in Pages)
            {
                var button = new GameObject(page);
                button.transform.SetParent(menu.transform);
                button.AddComponent<Toggle>().group = group;
                var mainButton = button.AddComponent<MainMenuButton>();
                Engine.SetField(mainButton, "pageName", page);
                Engine.SetField(mainButton, "prefab", Resources.Load(type.Name, type));
                buttons.Add(mainButton);
                if (page == Page.Home) Engine.SetField(menu, "startingPage", mainButton);
                if (page == Page.Live) Engine.SetField(menu, "liveButton", mainButton);
            }
            Engine.SetField(menu, "mainButtonList", buttons);
            var top = Root<TopMenu>();
            Engine.SetField(top, "mainMenu", menu);
            Root<PaginationPanel>();
            Root<DynamicCanvas>();
            Root<BlockScreen>();
            Root<TutorialManager>();
            Root<AchievementManager>();
            Root<ClubFameBadgeManager>();
            Root<JerseyManager>();
            Root<EmblemManager>();
            Root<SpriteManager>();
            Root<FlagManager>();
            Root<StickerManager>();
            Root<SponsorManager>();
            Root<GroundBuildingManager>();
            Root<LocalNotificationManager>();
            Root<TrainingManager>();
            Root<MatchDataManager>();
            SceneData.MainScene();
        }
    }
}
