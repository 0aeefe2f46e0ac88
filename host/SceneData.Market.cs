using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneData
    {
        /// <summary>The market area: the Transfer page and the player card it opens, Finance, Ground.</summary>
        static partial void MarketScenes()
        {
            TransferPrefab();
            PlayerCardPrefab();
            FinancePrefab();
            GroundPrefab();
            ItemPackPopupPrefab();
        }

        /// <summary>
        /// The item pack popup: its four tabs in one toggle group, and the package row (its amount, cost and buy
        /// button) kept as a template under a hidden holder.
        /// </summary>
        static void ItemPackPopupPrefab()
        {
            var popup = Popup<ItemPackPopup>();
            if (popup.GetComponent<ToggleGroup>() != null) return;
            var group = popup.gameObject.AddComponent<ToggleGroup>();
            foreach (var tab in new[] { "cashToggle", "healthPackToggle", "moraleToggle", "restPackToggle" }) Field<Toggle>(popup, tab).group = group;
            var templates = Node(popup, "templates");
            templates.SetActive(false);
            Field<ItemPackNode>(popup, "packageNode").transform.SetParent(templates.transform, false);
        }

        /// <summary>
        /// The Ground page's 2D view: the stadium, the buildings around it and the facilities inside it, each with
        /// its facility type and its own tab (made here, as the blank fill stops short of a tab's parts).
        /// </summary>
        static void GroundPrefab()
        {
            // The art of each facility at each level (the scene's GroundBuildingManager).
            Find<GroundBuildingManager>().building = ((FacilityType[])System.Enum.GetValues(typeof(FacilityType))).Select(f => new GroundBuildingManager.BuildingList
            {
                buildingId = f.ToString(), facilityType = f,
                buildingLevel = Enumerable.Range(1, GroundBuildingManager.BuildingCapLevel).Select(l => new GroundBuildingManager.BuildingLevelList
                    { level = l, buildingSprite = Art<Sprite>(f + "_" + l), buildingIconSprite = Art<Sprite>(f + "_icon_" + l) }).ToList(),
            }).ToList();
            var ground = Field<App02.GroundBuilding>(Resources.Load<Ground>(nameof(Ground)), "groundBuilding");
            if (ground == null || Field<App02.BuildingArea2D>(ground, "stadiam").buildingTab.GetComponent<Animator>() != null) return;
            App02.BuildingArea2D Area(FacilityType type)
            {
                var area = Child<App02.BuildingArea2D>(ground, type.ToString());
                area.SetFacilityData(type);
                Set(area, "buildingTab", Child<BuildingTab>(area, "buildingTab"));
                area.buildingTab.gameObject.AddComponent<Animator>();
                return area;
            }
            var stadium = Area(FacilityType.Stadium);
            Set(ground, "stadiam", stadium);
            Set(ground, "currentBuildingArea", stadium);
            Engine.SetField(ground, "buildings", new[] { FacilityType.ClubUtilities, FacilityType.HealthCare,
                FacilityType.Therapy, FacilityType.ParkingLot }.Select(Area).ToArray());
            Engine.SetField(ground, "ObjectinStadiam", new[] { FacilityType.Field, FacilityType.Broadcasting }.Select(Area).ToArray());

            // The upgrade popup sizes itself from the layout element of each of its groups.
            var popup = Popup<UpgradeBuildingPopup>();
            foreach (var f in typeof(UpgradeBuildingPopup).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Group") && f.GetValue(popup) is GameObject group && group.GetComponent<LayoutElement>() == null)
                    group.AddComponent<LayoutElement>();
            // Each state's parts sit in the group that the code shows for that state; the speed-up confirm shows when asked.
            Transform Part(string field) => Field<Object>(popup, field) is GameObject g ? g.transform : Field<Component>(popup, field).transform;
            void Into(string group, params string[] parts) { foreach (var part in parts) Part(part).SetParent(Part(group), false); }
            Into("subtitle_currentLvGroup", "tx_currentLv", "tx_currentLv_name");
            Into("subtitle_nextLvGroup", "tx_nextLv", "tx_nextLv_name");
            Into("currentLv_itemsGroup", "tx_currentLv_giveitems");
            Into("currentLv_itemsBarGroup", "bar_currentLv_giveitems");
            Into("currentLv_buttonGroup", "bt_currentLv_upgrade");
            Into("currentLv_buildingDetailGroup", "tx_currentLv_detail");
            Into("currentLv_buildingDetailPictureGroup", "tx_currentLv_detailPicture", "img_currentLv");
            Into("currentLvRect", "currentLv_itemsGroup", "currentLv_itemsBarGroup", "currentLv_buttonGroup", "currentLv_nobuttonGroup",
                "currentLv_buildingDetailGroup", "currentLv_buildingDetailPictureGroup");
            Into("currentLvGroup", "currentLvRect");
            Into("nextLvGroup", "tx_nextLv_detail", "tx_nextLv_building", "tx_nextLv_timebuilding", "tx_nextLv_requireLv", "tx_nextLv_price",
                "img_nextLv", "bt_nextLv_cancel", "bt_nextLv_buy", "bt_nextLv_back");
            Into("underConstructionGroup", "tx_construct_detail", "tx_construct_timebuilding", "tx_construct_speedupPrice", "bar_construct_time", "bt_construct_speedup");
            Into("confirmSpeedUp_PopupGroup", "canvas_confirmSpeedUpPopup", "tx_confirmSpeedUpPopup", "bt_confirmSpeedUpPopup_cancel", "bt_confirmSpeedUpPopup_confirm");
            Part("confirmSpeedUp_PopupGroup").gameObject.SetActive(false);
        }

        /// <summary>
        /// The Finance page: four sub-pages on a snap scroll (overview, TV rights, sponsor, ticket and bonus), the
        /// sponsor page holding a card (with its flip animator) per sponsorship option.
        /// </summary>
        static void FinancePrefab()
        {
            var finance = Resources.Load<Finance>(nameof(Finance));
            if (finance.GetComponent<ScrollRectSnap>() != null) return;
            finance.gameObject.AddComponent<ScrollViewNested>();
            var scroll = finance.gameObject.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Node(finance, "pages").transform;
            // The overview keeps its own instance, so the blank fill leaves the pages to be made here.
            var overview = Child<FinanceOverviewContent>(scroll.content);
            var tvRight = Child<FinanceTVRightContent>(scroll.content);
            var sponsor = Child<FinanceSponsorContent>(scroll.content);
            Engine.SetField(finance, "financeOverviewContent", overview);
            Set(finance, "financeTVRightContent", tvRight);
            Set(finance, "financeSponsorContent", sponsor);
            Set(finance, "financeTicketBonusContent", Child<FinanceTicketBonusContent>(scroll.content));
            finance.gameObject.AddComponent<ScrollRectSnap>();
            Engine.SetField(finance, "pageNames", new List<string> { "overview", "tv_rights", "sponsorship", "ticket_price" });
            Set(sponsor, "overviewContent", overview);
            foreach (var option in ((TVRightOption[])System.Enum.GetValues(typeof(TVRightOption))).Where(o => o != TVRightOption.None))
            {
                var card = Child<TVRightContentNode>(tvRight, option.ToString());
                card.Option = option;
                card.gameObject.AddComponent<Animator>();
            }
            foreach (var option in new[] { SponsorshipOption.Seasonal, SponsorshipOption.Biweekly, SponsorshipOption.Weekly })
            {
                var card = Child<SponsorContentNode>(sponsor, option.ToString());
                card.Option = option;
                card.gameObject.AddComponent<Animator>();
            }
            Labels(finance.gameObject);
        }

        /// <summary>
        /// The Transfer page: its scout table (a scroll view holding the rows, a token-price sort header and the
        /// row prefab, a Button itself).
        /// </summary>
        static void TransferPrefab()
        {
            var transfer = Resources.Load<Transfer>(nameof(Transfer));
            if (transfer.GetComponentInChildren<TransferScoutContent>(true) != null) return;
            var scout = Child<TransferScoutContent>(transfer);
            var scroll = Field<ScrollRect>(scout, "tableScroll");
            scroll.content = Field<RectTransform>(scout, "tableContent");
            scroll.content.SetParent(scroll.transform, false);
            Field<Component>(scout, "preSeasonContent_text").transform.SetParent(Field<RectTransform>(scout, "preSeasonContent"), false);
            var sort = Child<SortingButton>(scout, "priceSortButton");
            sort.gameObject.AddComponent<Button>();
            sort.buttontype = SortButtonType.TokenPrice;
            Engine.SetField(scout, "sortButtonList", new List<SortingButton> { sort });
            var node = Resources.Load<TransferScoutNode>(nameof(TransferScoutNode));
            node.gameObject.AddComponent<Button>();
            Object.DestroyImmediate(Field<Component>(scout, "node").gameObject);
            Engine.SetField(scout, "node", node);
        }

        /// <summary>
        /// The player card (shared with the squad's card, J6; shaped once by whichever area comes first): its tab
        /// contents as children, the tab toggles' labels, a text label in each button.
        /// </summary>
        static void PlayerCardPrefab()
        {
            var popup = Popup<PlayerViewPopup>();
            if (popup.GetComponentInChildren<PlayerViewDescription>(true) != null) return;
            var overview = Field<RectTransform>(popup, "overviewContent");
            overview.gameObject.AddComponent<PlayerViewOverviewContent>();
            var cardDefault = Child<PlayerViewOverviewDefault>(overview);
            foreach (var button in new[] { "cancelButton", "videoButton", "hireShortButton", "hireLongButton" }) Child<Text>(Field<Button>(cardDefault, button), "Text");
            // The condition bar's colour per fifth, best first.
            Engine.SetField(cardDefault, "conditionColor", new List<Color> { Color.green, Color.green, Color.yellow, Color.yellow, Color.red });
            // Morale 1..5: an icon and a label key each.
            var morale = new List<string> { "low", "average", "good", "high", "ace" };
            Engine.SetField(cardDefault, "moraleText", morale);
            Engine.SetField(cardDefault, "moraleSprite", morale.Select(m => Art<Sprite>("morale_" + m)).ToList());
            Child<PlayerViewOverviewOfferContent>(overview);
            Child<PlayerViewSkillContent>(Field<RectTransform>(popup, "skillsContent"));
            var parts = new Component[]
            {
                cardDefault, Child<PlayerViewOverviewContractContent>(overview), Child<PlayerViewDescription>(Field<RectTransform>(popup, "detailGroup")),
                Child<PlayerViewContractContent>(Field<RectTransform>(popup, "contractContent")),
            };
            foreach (var part in parts) Set(part, "playerViewPopup", popup);
            var stats = Child<PlayerViewStatContent>(Field<RectTransform>(popup, "statsContent"));
            foreach (var group in new[] { "championLeagueGroup", "cupGroup" }) Field<Component>(stats, group).gameObject.AddComponent<CanvasGroup>();
            // Each competition's row: man of the match, played, runs, centuries, wickets, form, club runs, club matches.
            var statNames = new[] { "mvp", "played", "runs", "centuries", "wickets", "form", "clubRuns", "clubMatches" };
            foreach (var row in new[] { "league", "championLeague", "cup" })
                Engine.SetField(stats, row + "TextList", statNames.Select(n => Child<Text>(Field<Component>(stats, row + "Group"), n)).ToList());
            foreach (var tab in new[] { "overviewToggle", "skillsToggle", "statsToggle", "trainerToggle", "contractToggle", "offerToggle" })
                Child<Text>(Field<Toggle>(popup, tab), "Label");
            Engine.SetField(popup, "starImages", Enumerable.Range(1, 5).Select(i => Child<Image>(popup, "star" + i)).ToList());
            Labels(popup.gameObject);
        }

        /// <summary>A popup's template, as UIManager loads it (by name, as a GameObject).</summary>
        static T Popup<T>() where T : Component => Resources.Load<GameObject>(typeof(T).Name).GetComponent<T>();

        /// <summary>Points a component's field at an object of the prefab, in place of the blank the fill made.</summary>
        static void Set(Component target, string field, Object value)
        {
            var blank = Field<Object>(target, field);
            if (blank is Component c && c) Object.DestroyImmediate(c.gameObject);
            else if (blank is GameObject g && g) Object.DestroyImmediate(g);
            Engine.SetField(target, field, value);
        }

        /// <summary>A field of a component as the blank fill left it (a [SerializeField] the code keeps private).</summary>
        static T Field<T>(object target, string name) where T : class =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target) as T;
    }
}
