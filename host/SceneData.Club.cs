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
        /// <summary>
        /// The club area: the prefabs are shaped once (Resources keeps them); the shop's art and the token shop
        /// belong to each load of the scene.
        /// </summary>
        static partial void ClubScenes()
        {
            var club = Resources.Load<Club>(nameof(Club));
            if (club.GetComponent<ScrollRect>() == null)
            {
                ClubPage(club);
                ClubShopPrefabs();
                ClubCompare();
                var template = Popup<TokenPackPopup>();
                // The three main tabs are one group, each switching the contents; the Official tab's sub-tabs another.
                var tabs = template.gameObject.AddComponent<ToggleGroup>();
                foreach (var tab in new[] { "buyTokenToggle", "officialToggle", "freeTokenToggle" })
                {
                    var toggle = Field<Toggle>(template, tab);
                    Child<Text>(toggle, "Label");
                    toggle.group = tabs;
                    Engine.Wire(toggle.onValueChanged, template, "SetMainToggle");
                }
                ClubTabs(template, "SetOfficialToggle", "jerseyToggle", "emblemToggle");
                // The Official tab's sub-tabs and their contents are that tab's own.
                Under(template, "officialContent", "jerseyToggle", "emblemToggle", "jerseyContent", "emblemContent");
            }
            ClubShopArt();
            Engine.Post(TokenPackShop);
        }

        /// <summary>The Club page's three sub-pages (profile, inventory, achievements) on a snap scroll.</summary>
        static void ClubPage(Club club)
        {
            var scroll = club.gameObject.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Node(club, "pages").transform;
            Node(scroll.content, "profile");
            var inventory = Child<ClubInventoryContent>(scroll.content);
            // Each tab toggle carries its label and switches the tabs; the node templates are asset templates.
            ClubTabs(inventory, "SetToggle", "giftToggle", "jerseyToggle", "emblemToggle");
            foreach (var template in new[] { "jerseyItemNode", "emblemItemNode", "jerseyGiftItemNode", "emblemGiftItemNode" })
                Template(Field<Component>(inventory, template));
            Template(Field<Component>(Child<AchievementContent>(scroll.content), "achievementObject"));
            club.gameObject.AddComponent<ScrollRectSnap>();
            Engine.SetField(club, "pageNames", new List<string> { Page.Club, "club_inventory", "achievement" });
            // The edit form is the page's back side: its parts under the back group that the code shows and hides.
            Under(club, "backGroup", "backCloseButton", "cancelButton", "confirmButton", "confirmIconGroup", "confirmValueText", "clubNameInputField",
                "fanClubNameInputField", "countryDropdown", "cityInputField", "redFrameClubNameWarning", "clubNameWarningText", "tokenValueForChangeClubNameText");

            // The sticker slots of an achievement switch as tabs do; the unlock popup's button to the list carries its label.
            var stickers = Popup<AchievementSettingPopup>();
            var slots = stickers.gameObject.AddComponent<ToggleGroup>();
            foreach (var slot in new[] { "slotTop", "slotRight", "slotLeft" })
            {
                var toggle = Field<Toggle>(stickers, slot);
                toggle.group = slots;
                Engine.Wire(toggle.onValueChanged, stickers, "SetStickerToggle");
            }
            Child<TMPro.TextMeshProUGUI>(Field<Button>(Popup<AchievementUnlockPopup>(), "toAchievementButton"), "Text");
        }

        /// <summary>
        /// The club compare popup: labelled tabs that switch its contents; the field's spots and mode parts; the squad table's player row and the field's
        /// shirt pawn (asset templates) nest deeper than the blank fill reaches, so their role badge and pawn get their
        /// parts here. The leaderboard's rows (an asset template) are buttons that open the row's club; the rows it pins are its own-club rows.
        /// </summary>
        static void ClubCompare()
        {
            var compare = Popup<ClubComparePopup>();
            ClubTabs(compare, "SetSwitchContent", "overviewTab", "shelfTab", "squadTab");
            var squad = Field<SquadClubCompareContent>(compare, "squadContent");
            var row = Field<ClubComparePlayerNode>(squad, "playerNode");
            ClubParts(Field<UINodeRole>(row, "uiRole"));
            ClubParts(Field<UINodeSpec>(row, "uiSpec"));
            Template(row);
            var field = Field<ClubCompareCricketField>(squad, "fieldArea");
            Spots(field.GetComponent<FieldArea>());
            FieldModes(squad);
            var pawn = Field<JerseyPlayerPositionPawn>(field, "playerPosition");
            ClubParts(pawn);
            ClubParts(Field<SetJerseyTemplate>(pawn, "homeJersey"));
            Template(pawn);

            var board = Popup<LeaderBoardPopup>();
            var node = Field<LeaderBoradNode>(board, "leaderBoardNode");
            Engine.Wire(node.gameObject.AddComponent<Button>().onClick, node, "Open");
            Template(node);
            Set(board, "nodeUp", Part(board, "leaderBoardUpNode"));
            Set(board, "nodeDown", Part(board, "leaderBoardDownNode"));
            // The list's view, as tall as a phone's screen shows it: eight rows of 100; the pinned rows at its top and bottom.
            Field<RectTransform>(board, "view").sizeDelta = new Vector2(1000, 800);
            ((RectTransform)Part(board, "leaderBoardUpNode")).anchoredPosition = new Vector2(0, 350);
            ((RectTransform)Part(board, "leaderBoardDownNode")).anchoredPosition = new Vector2(0, -350);
            // The scroll view holds the view, which holds the content; its scrollbar is the popup's, and its scrolling calls ScollBoard.
            Under(board, "scrollRect", "view");
            Under(board, "view", "content");
            var scroll = Field<ScrollRect>(board, "scrollRect");
            Set(scroll, "m_Viewport", Part(board, "view"));
            Set(scroll, "m_Content", Part(board, "content"));
            Set(scroll, "m_VerticalScrollbar", Field<Scrollbar>(board, "scrollBar"));
            Engine.Wire(scroll.onValueChanged, board, "ScollBoard");
            // The list (its scroll view and pinned rows) is what the info hides; the info text is the info panel's; the info and back buttons switch them.
            Under(board, "leaderBoard", "scrollRect", "leaderBoardUpNode", "leaderBoardDownNode");
            Under(board, "infoImage", "infoText");
            Engine.Wire(Field<Button>(board, "infoButton").onClick, board, "OpenInfoLeaderBoard");
            Engine.Wire(Field<Button>(board, "backButton").onClick, board, "BackToLeaderBoard");
        }

        /// <summary>A page's or popup's tab toggles: labelled, in one ToggleGroup, each calling its switch method (as the editor wired them).</summary>
        static void ClubTabs(Component owner, string method, params string[] tabs)
        {
            var group = owner.gameObject.AddComponent<ToggleGroup>();
            foreach (var tab in tabs)
            {
                var toggle = ClubLabelled(Field<Toggle>(owner, tab));
                toggle.group = group;
                Engine.Wire(toggle.onValueChanged, owner, method);
            }
        }

        /// <summary>A child part for each of the component's serialized object fields that is still empty (one level).</summary>
        static void ClubParts(Component owner)
        {
            foreach (var f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.GetValue(owner) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                if (f.FieldType == typeof(GameObject)) f.SetValue(owner, Node(owner, f.Name));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    f.SetValue(owner, f.FieldType == typeof(RectTransform) ? Node(owner, f.Name).transform : Node(owner, f.Name).AddComponent(f.FieldType));
            }
        }

        /// <summary>The token packs on sale (store SKU, tokens), as the store lists them.</summary>
        static readonly (string sku, int tokens)[] TokenPackSkus = { ("token.14", 14), ("token.50", 50) };

        /// <summary>
        /// The token shop popup (made once UIManager's canvas is set; its template's tabs carry labels): each pack is a button
        /// with its SKU and amount (shown, with a price label the store's price replaces) whose tap buys it (AddToken, as the
        /// prefab wires it). The Splash's Purchaser lists the same SKUs; it is set here and its store set up again with them.
        /// </summary>
        static void TokenPackShop()
        {
            var popup = (TokenPackPopup)Find<UIManager>().CreatePopup(nameof(TokenPackPopup));
            var content = Field<RectTransform>(popup, "buyTokenContent");
            var buttons = new List<Button>();
            foreach (var (sku, tokens) in TokenPackSkus)
            {
                var button = Child<Button>(content, "pack" + tokens);
                var detail = button.gameObject.AddComponent<TokenPackageDetail>();
                (detail.SKU, detail.TokenAmount, detail.PriceText) = (sku, tokens, Child<Text>(button, "PriceText"));
                detail.PriceText.text = "N/A";
                Child<Text>(button, "AmountText").text = tokens.ToString();
                button.onClick.AddListener(() => popup.AddToken(detail));
                buttons.Add(button);
            }
            Engine.SetField(popup, "nodeButton", buttons);

            var purchaser = Find<Purchaser>();
            purchaser.SKUs = TokenPackSkus.Select(p => p.sku).ToList();
            typeof(Purchaser).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            purchaser.InitializePurchasing();
        }

        /// <summary>
        /// The club shop: its jersey/emblem/deals tabs are the toggles of the item content under it (one toggle group, each
        /// switching the content; the pack buttons are the deals tab's); the jersey and emblem editors' tabs are labelled and
        /// switch their groups (the two colour groups inside the colour tab's), and their part and colour nodes are asset templates.
        /// </summary>
        static void ClubShopPrefabs()
        {
            var shop = Resources.Load<ClubShop>("ClubShop");
            var content = Child<ClubShopRegularItemContent>(shop);
            var group = content.gameObject.AddComponent<ToggleGroup>();
            foreach (var (tab, contentTab) in new[] { ("jerseyToggle", "jerseyToggle"), ("emblemToggle", "emblemToggle"), ("dealsToggle", "shopToggle") })
            {
                Object.DestroyImmediate(Field<Component>(content, contentTab).gameObject);
                var toggle = ClubLabelled(Field<Toggle>(shop, tab));
                toggle.group = group;
                Engine.Wire(toggle.onValueChanged, content, "SetToggle");
                Engine.SetField(content, contentTab, toggle);
            }
            Template(Field<Component>(content, "ItemNode"));
            foreach (var button in new[] { "tokenButton", "cashButton", "healthButton", "moraleButton", "restButton" })
                Field<Component>(content, button).transform.SetParent(Field<RectTransform>(content, "ShopContent"), false);

            var jersey = Popup<JerseyEditorPopup>();
            ClubTabs(jersey, "SetContentToggle", "typeToggle", "patternToggle", "colourToggle");
            foreach (var template in new[] { "CustomNode", "ColorNode" }) Template(Field<Component>(jersey, template));
            foreach (var colours in new[] { "PrimaryColourGroup", "SecondaryColourGroup" }) Field<RectTransform>(jersey, colours).SetParent(Field<RectTransform>(jersey, "ColourGroup"), false);

            var emblem = Popup<EmblemEditorPopup>();
            ClubTabs(emblem, "SetContentToggle", "shapeToggle", "patternToggle", "colourToggle", "symbolToggle", "symbolColourToggle");
            foreach (var template in new[] { "CustomNode", "ColorNode" }) Template(Field<Component>(emblem, template));
            foreach (var colours in new[] { "PrimaryColourGroup", "SecondaryColourGroup" }) Field<RectTransform>(emblem, colours).SetParent(Field<RectTransform>(emblem, "ColourGroup"), false);
        }

        /// <summary>The editors' colours, and the art of their parts.</summary>
        static void ClubShopArt()
        {
            Find<JerseyManager>().JerseyColorList = new List<Color> { Color.white, new Color32(0x35, 0x35, 0x35, 0xff), Color.red, Color.blue };
            Find<EmblemManager>().EmblemColorList = Find<JerseyManager>().JerseyColorList;
            // The editors start from shape and pattern "001" and preview every shape with the chosen pattern: once
            // MainScene() has set the part art, each shape gets every pattern, "001" included.
            Engine.Post(() =>
            {
                var jerseys = Find<JerseyManager>();
                var shapes = jerseys.JerseyCustomList.Select(s => s.ShapeId).Append("001").ToList();
                var patterns = jerseys.JerseyCustomList.SelectMany(s => s.ShapePatternList).Select(p => p.PatternId).Append("001").Distinct().ToList();
                jerseys.JerseyCustomList = shapes.Select(s => new JerseyManager.JerseyShapeList
                {
                    ShapeId = s, Shape = new JerseyShape { ShapeHighlight = Art<Sprite>(s), ShapeShadow = Art<Sprite>(s) },
                    ShapePatternList = patterns.Select(p => new JerseyManager.JerseyPatternList
                        { PatternId = p, Pattern = new JerseyPattern { PrimaryPattern = Art<Sprite>(p), SecondaryPattern = Art<Sprite>(p) } }).ToList(),
                }).ToList();
                var emblems = Find<EmblemManager>();
                shapes = emblems.EmblemCustomList.Select(s => s.ShapeId).Append("001").ToList();
                patterns = emblems.EmblemCustomList.SelectMany(s => s.ShapePatternList).Select(p => p.PatternId).Append("001").Distinct().ToList();
                emblems.EmblemCustomList = shapes.Select(s => new EmblemManager.EmblemShapeList
                {
                    ShapeId = s, Shape = new EmblemShape { ShapeHighlight = Art<Sprite>(s), ShapeShadow = Art<Sprite>(s), ShapeFrame = Art<Sprite>(s) },
                    ShapePatternList = patterns.Select(p => new EmblemManager.EmblemPatternList
                        { PatternId = p, Pattern = new EmblemPattern { PrimaryPattern = Art<Sprite>(p), SecondaryPattern = Art<Sprite>(p) } }).ToList(),
                }).ToList();
            });
        }

        static Toggle ClubLabelled(Toggle toggle)
        {
            Child<TMPro.TextMeshProUGUI>(toggle, "Label");
            return toggle;
        }
    }
}
