using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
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
            Templates(popup, "packageNode");
        }

        /// <summary>
        /// The Ground page's 2D view: the stadium, the buildings around it and the facilities inside it (the stadium's
        /// seats among them), each with its facility type and its own tab (made here, as the blank fill stops short of a
        /// tab's parts; its countdown in the part it shows while building).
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
            // An area outside sits on the ground and its tab in buildingTabGroup; one inside the stadium sits in
            // insideStadiamGroup and its tab in insideStadiamTabGroup (the groups that the ground shows and hides).
            App02.BuildingArea2D Area(FacilityType type, string name, bool inside = false)
            {
                var area = Child<App02.BuildingArea2D>(inside ? Part(ground, "insideStadiamGroup") : ground.transform, name);
                area.SetFacilityData(type);
                Set(area, "buildingTab", Child<BuildingTab>(Part(ground, inside ? "insideStadiamTabGroup" : "buildingTabGroup"), name + "Tab"));
                area.buildingTab.gameObject.AddComponent<Animator>();
                // The countdown shows only while the facility builds.
                Under(area.buildingTab, "extendTab", "dayText", "hourText", "minText");
                return area;
            }
            var stadium = Area(FacilityType.Stadium, "Stadium");
            Set(ground, "stadiam", stadium);
            Set(ground, "currentBuildingArea", stadium);
            // The tab whose timer runs (the code points it at the upgrading facility's tab) starts as the stadium's.
            Set(ground, "buildingsTab", stadium.buildingTab);
            Engine.SetField(ground, "buildings", new[] { FacilityType.ClubUtilities, FacilityType.HealthCare,
                FacilityType.Therapy, FacilityType.ParkingLot }.Select(f => Area(f, f.ToString())).ToArray());
            // Inside the stadium: its seats (the stadium's own upgrade), the field and the broadcasting.
            Engine.SetField(ground, "ObjectinStadiam", new[] { Area(FacilityType.Stadium, "Seats", true), Area(FacilityType.Field, "Field", true),
                Area(FacilityType.Broadcasting, "Broadcasting", true) });

            // The upgrade popup's building tab is a field that the code never uses: left None.
            var popup = Popup<UpgradeBuildingPopup>();
            Set(popup, "buildingTab", null);
            // The popup sizes itself from the layout element of each of its groups.
            foreach (var f in typeof(UpgradeBuildingPopup).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Group") && f.GetValue(popup) is GameObject group && group.GetComponent<LayoutElement>() == null)
                    group.AddComponent<LayoutElement>();
            // Each state's parts sit in the group that the code shows for that state; the speed-up confirm (a part of the
            // construction state) shows when asked.
            Under(popup, "subtitle_currentLvGroup", "tx_currentLv", "tx_currentLv_name");
            Under(popup, "subtitle_nextLvGroup", "tx_nextLv", "tx_nextLv_name");
            Under(popup, "currentLv_itemsGroup", "tx_currentLv_giveitems");
            Under(popup, "currentLv_itemsBarGroup", "bar_currentLv_giveitems");
            Under(popup, "currentLv_buttonGroup", "bt_currentLv_upgrade");
            Under(popup, "currentLv_buildingDetailGroup", "tx_currentLv_detail");
            Under(popup, "currentLv_buildingDetailPictureGroup", "tx_currentLv_detailPicture", "img_currentLv");
            Under(popup, "currentLvRect", "currentLv_itemsGroup", "currentLv_itemsBarGroup", "currentLv_buttonGroup", "currentLv_nobuttonGroup",
                "currentLv_buildingDetailGroup", "currentLv_buildingDetailPictureGroup");
            Under(popup, "currentLvGroup", "currentLvRect");
            Under(popup, "nextLvGroup", "tx_nextLv_detail", "tx_nextLv_building", "tx_nextLv_timebuilding", "tx_nextLv_requireLv", "tx_nextLv_price",
                "img_nextLv", "bt_nextLv_cancel", "bt_nextLv_buy", "bt_nextLv_back");
            Under(popup, "underConstructionGroup", "tx_construct_detail", "tx_construct_timebuilding", "tx_construct_speedupPrice", "bar_construct_time", "bt_construct_speedup",
                "confirmSpeedUp_PopupGroup");
            Under(popup, "confirmSpeedUp_PopupGroup", "canvas_confirmSpeedUpPopup", "tx_confirmSpeedUpPopup", "bt_confirmSpeedUpPopup_cancel", "bt_confirmSpeedUpPopup_confirm");
            Part(popup, "confirmSpeedUp_PopupGroup").gameObject.SetActive(false);
        }

        /// <summary>
        /// The Finance page: four sub-pages on a snap scroll (overview, TV rights, sponsor, ticket and bonus), the
        /// sponsor page holding a card (with its flip animator) per sponsorship option, the ticket page its tabs.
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
            var ticket = Child<FinanceTicketBonusContent>(scroll.content);
            Set(finance, "financeTicketBonusContent", ticket);
            // The ticket page's competition tabs are one group, each switching the page; its cancel and confirm show with their group.
            var tabs = ticket.gameObject.AddComponent<ToggleGroup>();
            foreach (var tab in new[] { "leagueTab", "championsLeagueTab", "friendlyTab" })
            {
                var toggle = Field<Toggle>(ticket, tab);
                toggle.group = tabs;
                Engine.Wire(toggle.onValueChanged, ticket, nameof(FinanceTicketBonusContent.SetSwitchContent));
            }
            Under(ticket, "buttonGroup", "cancelButton", "confirmButton");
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
        /// contents as children, the tab toggles in one group with their labels, the description's and the contract
        /// tab's parts, the squad-full notice's text, a text label in each button; and the stars of the signed and
        /// upgraded player popups.
        /// </summary>
        static void PlayerCardPrefab()
        {
            var popup = Popup<PlayerViewPopup>();
            if (popup.GetComponentInChildren<PlayerViewDescription>(true) != null) return;
            var overview = Field<RectTransform>(popup, "overviewContent");
            overview.gameObject.AddComponent<PlayerViewOverviewContent>();
            var cardDefault = Child<PlayerViewOverviewDefault>(overview);
            foreach (var pack in new[] { "HealthPack", "RestPack", "MoralePack" }) Engine.SetField(cardDefault, "AdPlacementFor" + pack, "PlayerCard_" + pack);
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
            // The squad-full notice, hidden until a buy finds the squad full.
            var squadFull = Field<RectTransform>(parts[1], "squadFullTextGroup");
            Child<Text>(squadFull, "squadFullText").text = "Your squad is full";
            squadFull.gameObject.SetActive(false);
            var stats = Child<PlayerViewStatContent>(Field<RectTransform>(popup, "statsContent"));
            foreach (var group in new[] { "championLeagueGroup", "cupGroup" }) Field<Component>(stats, group).gameObject.AddComponent<CanvasGroup>();
            // Each competition's row: man of the match, played, runs, centuries, wickets, form, club runs, club matches.
            var statNames = new[] { "mvp", "played", "runs", "centuries", "wickets", "form", "clubRuns", "clubMatches" };
            foreach (var row in new[] { "league", "championLeague", "cup" })
                Engine.SetField(stats, row + "TextList", statNames.Select(n => Child<Text>(Field<Component>(stats, row + "Group"), n)).ToList());
            // The tabs are one group; each switches the contents (the stats and offer views, which the code doesn't
            // switch, are shown by their own toggle).
            var tabs = popup.gameObject.AddComponent<ToggleGroup>();
            foreach (var tab in new[] { "overview", "skills", "stats", "trainer", "contract", "offer" })
            {
                var toggle = Field<Toggle>(popup, tab + "Toggle");
                Child<Text>(toggle, "Label");
                toggle.group = tabs;
                Engine.Wire(toggle.onValueChanged, popup, "SetSwitchContent");
                Engine.Wire(toggle.onValueChanged, popup, "SetTabContentStatus");
            }
            foreach (var tab in new[] { "stats", "offer" })
            {
                var content = Field<RectTransform>(popup, tab + "Content").gameObject;
                Engine.Wire(Field<Toggle>(popup, tab + "Toggle").onValueChanged, content, "SetActive");
                content.SetActive(false);
            }
            // The skill and contract values the popup fills sit in their tabs.
            Move(Field<RectTransform>(popup, "skillsContent"), popup, "battingText", "dexterityText", "decisionMakingText", "anticipationText",
                "battingCreativityText", "battingAveragePercentText", "battingAverageRatingText", "bowlingText", "catchingText", "divingText",
                "bowlCreativityText", "throwingText", "fieldingAveragePercentText", "fieldingAverageRatingText", "strengthText", "speedText",
                "staminaText", "reactionText", "communicationText", "physicalAveragePercentText", "physicalAverageRatingText");
            // The card's own contract figures are the contract tab's texts, which the tab then writes in their units.
            foreach (var (own, tab) in new[] { ("contractText", "yearLeftText"), ("marketValueText", "marketValueText"), ("seasonWageText", "seasonWageText") })
                Set(popup, own, Field<Text>(parts[3], tab));
            Child<PlayerViewTrainerContent>(Field<RectTransform>(popup, "trainerContent"));
            Child<PlayerViewOffersContent>(Field<RectTransform>(popup, "offerContent"));
            Engine.SetField(popup, "starImages", Enumerable.Range(1, 5).Select(i => Child<Image>(popup, "star" + i)).ToList());

            // Weight and height, and the player's fame with its bar.
            var overviewContent = overview.GetComponent<PlayerViewOverviewContent>();
            var physical = Node(overview, "physicalGroup").transform;
            overviewContent.physicalGroups = new List<PlayerViewOverviewContent.PhysicalGroup> { new PlayerViewOverviewContent.PhysicalGroup
            {
                weightText = Child<Text>(physical, "weightText"), weightValueText = Child<Text>(physical, "weightValueText"),
                heightText = Child<Text>(physical, "heightText"), heightValueText = Child<Text>(physical, "heightValueText"),
            } };
            var fame = Node(overview, "playerFameGroup").transform;
            overviewContent.playerFameGroups = new List<PlayerViewOverviewContent.PlayerFameGroup> { new PlayerViewOverviewContent.PlayerFameGroup
            {
                fameText = Child<TextMeshProUGUI>(fame, "fameText"), fameNameText = Child<TextMeshProUGUI>(fame, "fameNameText"),
                fameValueText = Child<TextMeshProUGUI>(fame, "fameValueText"), fameBar = Child<Image>(fame, "fameBar"),
            } };

            PlayerCardDescription(popup, (PlayerViewDescription)parts[2]);
            PlayerCardContract((PlayerViewContractContent)parts[3]);
            Labels(popup.gameObject);

            // The popups of a signed and of an upgraded player: their stars.
            var signed = Popup<PlayerSignedPopup>();
            Engine.SetField(signed, "starList", Enumerable.Range(1, 6).Select(i => (RectTransform)Node(signed, "star" + i).transform).ToList());
            var upgrade = Popup<PlayerUpgradePopup>();
            Engine.SetField(upgrade, "starAnimation", Enumerable.Range(1, 5).Select(i => Child<Animator>(upgrade, "star" + i)).ToList());
        }

        /// <summary>
        /// The card's description: the rename popup holds the popup's edit fields and its confirm and cancel buttons;
        /// the pause questions their texts; the role and speciality pickers are their popups, their start buttons the
        /// description's, and the speciality picker has a toggle per speciality; the old role and speciality parts sit
        /// in the old groups that the description hides.
        /// </summary>
        static void PlayerCardDescription(PlayerViewPopup popup, PlayerViewDescription description)
        {
            var edit = Field<RectTransform>(description, "editNamePopup");
            Set(description, "confirmEditNameButton", Field<Button>(popup, "ConfirmEditNameButton"));
            Set(description, "cancelEditNameButton", Field<Button>(popup, "CancelEditNameButton"));
            Move(edit, popup, "EditFirstNameInputField", "EditLastNameInputField", "EditPlayerNumberInputField", "EditNationalityDropDown",
                "ConfirmEditNameButton", "CancelEditNameButton", "numberTextTitle", "nameTextTitle", "lastNameTextTitle", "nationalityTextTitle", "numberWarningText");
            Move(edit, description, "confirmIconGroup", "confirmTokenAmountText");

            var rolePause = Field<RectTransform>(description, "rolePausePopup");
            var specialityPause = Field<RectTransform>(description, "specialityPausePopup");
            Child<TextMeshProUGUI>(Node(rolePause, "TextGroup").transform, "QuestionText");
            Child<TextMeshProUGUI>(specialityPause, "QuestionText");
            Move(rolePause, description, "confirmPauseRoleButton", "cancelPauseRoleButton");
            Move(specialityPause, description, "confirmPauseSpecilityButton", "cancelPauseSpecialityButton");

            var roleSelect = Field<NMPlayerViewRoleSelect>(description, "nm_roleSelect");
            Set(description, "nm_roleSelectPopup", roleSelect.transform);
            Set(description, "nm_applySelectRoleButton", Field<Button>(roleSelect, "selectRoleButton"));
            var specialitySelect = Field<NMPlayerViewSpecialitySelect>(description, "nm_specialitySelect");
            Set(description, "nm_specialitySelectPopup", specialitySelect.transform);
            Set(description, "nm_applySelectSpecialityButton", Field<Button>(specialitySelect, "applySpecialityButton"));
            var group = Field<ToggleGroup>(specialitySelect, "toggleGroup");
            // Batting specialities need a batsman or all-rounder, bowling ones a bowler or all-rounder; the others anyone.
            var specialities = new[] { (SPEC.CATCHER, ROLES.NONE, "spec_CatcherText"), (SPEC.FAST_BOWLER, ROLES.BL, "spec_fastBowlerText"),
                (SPEC.POWER_BATSMAN, ROLES.BT, "spec_powerBatsmanText"), (SPEC.PRECISION_BATSMAN, ROLES.BT, "spec_pecisionBatsmanText"),
                (SPEC.SPIN_BOWLER, ROLES.BL, "spec_spinBowlerText"), (SPEC.WICKETKEEPER, ROLES.NONE, "spec_wicketKeeperText") };
            Engine.SetField(specialitySelect, "specialityToggles", specialities.Select(s =>
            {
                var toggle = Child<Toggle>(specialitySelect, s.Item1.ToString());
                toggle.group = group;
                Engine.Wire(toggle.onValueChanged, specialitySelect, "SetApplyButtonState");
                Move(toggle, specialitySelect, s.Item3);
                return new NMPlayerViewSpecialitySelect.SpecialityToggle { toggle = toggle, icon = Art<Sprite>("spec_" + s.Item1), spec = s.Item1, role = s.Item2 };
            }).ToList());

            // The progress of a role or speciality in training, with its pause button.
            Move(Field<RectTransform>(description, "nm_pauseRolesGroup"), description, "nm_rolesProgressBar", "nm_rolesProgressText", "nm_rolesNameProgressText",
                "nm_rolesProgressPauseButton", "nm_pauseRolesButton", "nm_rolePauseGroup");
            Move(Field<RectTransform>(description, "nm_pauseSpecialityGroup"), description, "nm_specialityProgressBar", "nm_specialityProgressText",
                "nm_specialityProgressPauseButton", "nm_pauseSpecialityButton", "nm_specialityPauseGroup");
            Move(Field<GameObject>(description, "old_Role_group").transform, description, "roleSelect", "addRolesButton", "pauseRolesButton", "roleSelectPopup",
                "applySelectRoleButton", "pauseRolesGroup", "playerRole1", "playerRole1Text", "playerRole2", "playerRole2Text", "rolesProgressBar",
                "rolesProgressText", "rolesNameProgressText", "rolesProgressPauseButton");
            Move(Field<GameObject>(description, "old_Spec_group").transform, description, "specialitySelect", "addSpecialityButton", "pauseSpecialityButton",
                "specialitySelectPopup", "applySelectSpecialityButton", "pauseSpecialityGroup", "playerSpecialability", "specialityProgressBar",
                "specialityProgressText", "specialityNameProgressText", "specialityProgressPauseButton", "old_noneSpecialabilityText");
            // The tooltips, in their popups.
            Move(Field<RectTransform>(description, "tooltipGroup"), description, "tooltipText");
            Move(Field<GameObject>(description, "tooltipRolePopup").transform, description, "tooltipRoleText");
            Move(Field<GameObject>(description, "tooltipSpecPopup").transform, description, "tooltipSpecText");
            // Popups closed until their button is tapped.
            foreach (var closed in new Component[] { edit, rolePause, specialityPause, roleSelect, specialitySelect, Field<RectTransform>(description, "tooltipGroup"),
                Field<GameObject>(description, "tooltipRolePopup").transform, Field<GameObject>(description, "tooltipSpecPopup").transform })
                closed.gameObject.SetActive(false);
        }

        /// <summary>
        /// The card's contract tab: each action's confirm group (with its show/hide animator, whose hide clip ends in an
        /// event to the group's AnimationHelper, wired to the tab's Hide method of that group) holds its buttons and
        /// texts and is closed until its action is tapped; the action buttons carry text labels.
        /// </summary>
        static void PlayerCardContract(PlayerViewContractContent contract)
        {
            var groups = new Dictionary<string, string[]>
            {
                ["extendContractGroup"] = new[] { "extendContractConfirmButton", "extendContractCancelButton", "extendYearLeftText", "extendWageText",
                    "extendOneTimeBonusText", "contract_extend_title", "contract_extend_oneTimeTitle", "contract_extend_wageTitle", "contract_extend_durationTitle",
                    "contract_extend_cancelButton", "contract_extend_confirmButton" },
                ["sellAtAuctionGroup"] = new[] { "sellAtAuctionConfirmButton", "sellAtAuctionCancelButton", "sellAuctionMarketValueText", "sellAuctionStartPriceText",
                    "contract_sellAtAuction_title", "contract_sellAtAuction_marketValueTitle", "contract_sellAtAuction_startingPriceTitle",
                    "contract_sellAtAuction_cancelButton", "contract_sellAtAuction_confirmButton" },
                ["sellNowGroup"] = new[] { "sellNowConfirmButton", "sellNowCancelButton", "sellNowEarnText", "sellNowConfirmTitleText", "sellConfirmDescriptionText", "youWillEarnTitle" },
                ["sackPlayerGroup"] = new[] { "sackPlayerConfirmButton", "sackPlayerCancelButton", "sackPlayOffText", "contract_sackPlayer_title",
                    "contract_sackPlayer_infoTitle", "contract_sackPlayer_payoffTitle", "contract_sackPlayer_cancelButton", "contract_sackPlayer_confirmButton" },
            };
            var hides = new Dictionary<string, string> { ["extendContractGroup"] = nameof(PlayerViewContractContent.HideExtendContractGroup),
                ["sellAtAuctionGroup"] = nameof(PlayerViewContractContent.HideSellAuctionGroup), ["sellNowGroup"] = nameof(PlayerViewContractContent.HideSellNowGroup),
                ["sackPlayerGroup"] = nameof(PlayerViewContractContent.HideSackPlayerGroup) };
            foreach (var group in groups)
            {
                var part = Field<RectTransform>(contract, group.Key);
                var animator = part.gameObject.AddComponent<Animator>();
                animator.runtimeAnimatorController.Events["hide"] = nameof(AnimationHelper.OnFinish);
                var helper = part.gameObject.AddComponent<AnimationHelper>();
                Set(helper, "rect", part);
                Set(helper, "animator", animator);
                Engine.Wire(helper.OnFinishEvent, contract, hides[group.Key]);
                Move(part, contract, group.Value);
                part.gameObject.SetActive(false);
            }
            foreach (var button in new[] { "renewButton", "sellAtAuctionButton", "sellNowButton", "sellNowConfirmButton", "sellNowCancelButton" })
                Child<Text>(Field<Button>(contract, button), "Text");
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
