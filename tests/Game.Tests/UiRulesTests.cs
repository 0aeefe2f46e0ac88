using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The rules the UI classes carry that the jobs rest on: money and percent texts, the CSV grid the
    // nation list is read into, popups made once by name and the open stack, and page snapping.
    public class UiRulesTests
    {
        // ---- J4/J10/J16: money, attendance and percent texts ----

        [Fact]
        public void MoneyAndPercentTextsShowAsTheScreensPrintThem()
        {
            // Below a million, the value is grouped with commas and gets no suffix.
            Assert.Equal("950,000", 950000m.FormatNumberToMillions());
            Assert.Equal("0", 0m.FormatNumberToMillions(false));
            Assert.Equal("-12,500", (-12500m).FormatNumberToMillions());
            // Finance columns keep two decimals; the top menu and prices drop trailing zeros.
            Assert.Equal("2.50M", 2500000m.FormatNumberToMillions(true));
            Assert.Equal("2.5M", 2500000m.FormatNumberToMillions(false));
            Assert.Equal("2M", 2000000m.FormatNumberToMillions(false));
            // 1,234,567 divides to 1.234567 millions and prints with two decimals as 1.23M.
            Assert.Equal("1.23M", 1234567m.FormatNumberToMillions());
            Assert.Equal("-3.10M", (-3100000m).FormatNumberToMillions());

            // Below a thousand, the value prints plainly with no K.
            Assert.Equal("950", 950f.FormatNumberToKilo());
            Assert.Equal("12.5K", 12500f.FormatNumberToKilo());
            Assert.Equal("65.5%", 0.655f.FormatPercent1Point());
            // 0.655 prints as 65.5% with one decimal, and rounds to 66% as a whole percent.
            Assert.Equal("66%", 0.655f.FormatRoundedPercent());

            Assert.Equal("Batting Creativity", "BattingCreativity".ConvertCamelCase());
            Assert.Equal(BundleTierType.Staging, "staging".ToEnum<BundleTierType>());
            // An unknown name falls back to None instead of throwing.
            Assert.Equal(PlatformBundleType.None, "Amiga".ToEnum<PlatformBundleType>());
        }

        // ---- J3: the nation list grid ----

        [Fact]
        public void CsvSplitsIntoAColumnRowGridWithQuotedCommasAndAnyLineEnd()
        {
            // The input mixes CRLF and LF line ends, has a quoted field with a comma, has a short
            // Thailand row of three values, and ends with a line break.
            string csv = "England,GB,GBR,English,EU\r\n\"Korea, Republic of\",KR,KOR,Korean,AS\r\nThailand,TH,THA\nFrance,FR,FRA,French,EU\r\n";

            // The grid is indexed [column, row], so grid[0, 1] is the first field of the second
            // row.
            string[,] grid = CSVReader.SplitCsvGrid(csv);

            Assert.Equal(5, grid.GetLength(0));
            // The width is the widest row, 5 columns. The trailing line end adds no empty row, so
            // there are 4 rows.
            Assert.Equal(4, grid.GetLength(1));
            Assert.Equal("England", grid[0, 0]);
            Assert.Equal("Korea, Republic of", grid[0, 1]);
            Assert.Equal("KOR", grid[2, 1]);
            Assert.Equal("THA", grid[2, 2]);
            // Cells past the end of a short row are null, not empty strings.
            Assert.Null(grid[3, 2]);
            Assert.Equal("France", grid[0, 3]);
            Assert.Equal("EU", grid[4, 3]);
            // NationUtil counts rows as Length / 5.
            Assert.Equal(4, grid.Length / 5);
        }

        // ---- all jobs: popups by name ----

        static UIManager MakeUIManager(params string[] popupNames)
        {
            // The open/close sound is turned off on each prefab before UIManager exists, so every
            // copy it makes is muted.
            Engine.Reset();
            foreach (string name in popupNames)
                Engine.SetField(Resources.Load<GameObject>(name).GetComponent<BasePopup>(), "muteOpenCloseSound", true);
            var ui = new GameObject("UIManager").AddComponent<UIManager>();
            // One frame lets the new UIManager start up before the test uses it.
            Engine.Frame();
            return ui;
        }

        [Fact]
        public void PopupsAreMadeOnceByNameAndKeptOnTheOpenStack()
        {
            UIManager ui = MakeUIManager(PopupList.LoaderPopup, PopupList.MessagePopup);
            Assert.Same(ui, UIManager.inst);
            Assert.False(ui.HasActivePopup());
            // GetPopup returns null for a popup that has not been spawned yet.
            Assert.Null(ui.GetPopup(PopupList.MessagePopup));

            BasePopup message = ui.SpawnPopup(PopupList.MessagePopup);
            Assert.IsType<MessagePopup>(message);
            Assert.Equal(PopupList.MessagePopup, message.name);
            Assert.Same(ui.canvas.transform, message.transform.parent);
            Assert.True(ui.IsPopupActive(PopupList.MessagePopup));

            BasePopup loader = ui.SpawnPopup(PopupList.LoaderPopup);
            Assert.Same(message, ui.SpawnPopup(PopupList.MessagePopup));
            // Spawning an open popup again returns the same object, so the canvas still holds only
            // two children.
            Assert.Equal(2, ui.canvas.transform.childCount);
            // The respawned message moves to the last child index, which Unity UI draws above the
            // loader.
            Assert.Equal(message.transform, ui.canvas.transform.GetChild(1));

            // Hiding closes what the player sees and leaves the loader of a running request.
            ui.HidePopups();
            // Closing is animated, so the test waits for the object to deactivate.
            Assert.True(Engine.RunUntil(() => !message.gameObject.activeSelf, 5f));
            Assert.False(ui.IsPopupActive(PopupList.MessagePopup));
            Assert.True(ui.IsPopupActive(PopupList.LoaderPopup));
            Assert.True(ui.HasActivePopup());

            // Shown again, it is the same object; despawning all empties the stack.
            Assert.Same(message, ui.SpawnPopup(PopupList.MessagePopup));
            Assert.True(message.gameObject.activeSelf);
            ui.DespawnAllPopup();
            Assert.True(Engine.RunUntil(() => !message.gameObject.activeSelf && !loader.gameObject.activeSelf, 5f));
            Assert.False(ui.HasActivePopup());
            // Despawning only deactivates popups, so the loader is still counted as created.
            Assert.True(ui.IsPopupCreated(PopupList.LoaderPopup));
            // An unknown popup name gives null instead of an object.
            Assert.Null(ui.SpawnPopup("NoSuchPopup"));
        }

        // ---- J5/J10/J12: paged panels ----

        static ScrollRectSnap MakePager(Transform parent, int pages, out ScrollRect scroll)
        {
            var go = new GameObject("Pager");
            if (parent != null) go.transform.SetParent(parent, false);
            scroll = go.AddComponent<ScrollRect>();
            scroll.vertical = false;
            // One page more than asked is made, and the extra page is inactive, so the counts
            // below show that hidden pages are skipped.
            for (int i = 0; i < pages + 1; i++)
            {
                var page = new GameObject("Page" + i);
                page.transform.SetParent(scroll.content, false);
                page.SetActive(i < pages);
            }
            return go.AddComponent<ScrollRectSnap>();
        }

        static PointerEventData Pointer(float x, float y, float dx = 0f, float dy = 0f)
        {
            // Only the position and delta are set, because the drag handlers below read only
            // these.
            return new PointerEventData(null) { position = new Vector2(x, y), delta = new Vector2(dx, dy) };
        }

        [Fact]
        public void PagesSnapToTheNearestOrNextPageAndReportIt()
        {
            Engine.Reset();
            ScrollRect scroll;
            ScrollRectSnap snap = MakePager(null, 3, out scroll);
            var reported = new List<int>();
            snap.OnPage += reported.Add;
            Engine.Frame();

            // Hidden pages don't count.
            snap.UpdateScrollRectSnap();
            Assert.Equal(3, snap._pageCount);

            snap.startingPage = 1;
            snap.ResetPageToDefault();
            // With 3 pages, page n sits at n / (3 - 1), so page 1 is at 0.5.
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
            // Resetting to the starting page reports it through OnPage.
            Assert.Equal(new[] { 1 }, reported);

            snap.StartCoroutine(snap.OpenPage(2));
            // OpenPage is a coroutine, so the move is awaited until the view reaches page 2's
            // position of 1.
            Assert.True(Engine.RunUntil(() => scroll.horizontalNormalizedPosition == 1f, 3f));
            Assert.Equal(2, snap._currentPage);
            Assert.Equal(new[] { 1, 2 }, reported);

            // A short drag that leaves the view nearer page 1 settles there.
            snap.OnBeginDrag(Pointer(500, 0));
            scroll.horizontalNormalizedPosition = 0.3f;
            // The pointer moves 20 to the right. The view at 0.3 is 0.2 from page 1 and 0.3 from
            // page 0.
            snap.OnEndDrag(Pointer(520, 0));
            Assert.True(Engine.RunUntil(() => scroll.horizontalNormalizedPosition == 0.5f, 3f));
            Assert.Equal(1, reported[reported.Count - 1]);

            // A long leftward swipe turns to the next page even though page 1 is still nearest.
            snap.OnBeginDrag(Pointer(500, 0));
            scroll.horizontalNormalizedPosition = 0.55f;
            // The pointer moves 200 to the left. At 0.55 the view is nearest page 1, yet the
            // swipe's length carries it to page 2.
            snap.OnEndDrag(Pointer(300, 0));
            Assert.True(Engine.RunUntil(() => scroll.horizontalNormalizedPosition == 1f, 3f));
            Assert.Equal(2, snap._currentPage);

            // TimePickerPopup recounts the wheel when its rows change; the page is kept in range.
            scroll.content.GetChild(2).gameObject.SetActive(false);
            snap.UpdateScrollRectSnap();
            Assert.Equal(2, snap._pageCount);
            Assert.Equal(1, snap._currentPage);
            // The current page is clamped to the last remaining page, and with 2 pages that page
            // sits at 1 / (2 - 1) = 1.
            Assert.Equal(1f, scroll.horizontalNormalizedPosition);
        }

        [Fact]
        public void ASidewaysDragOnANestedListTurnsTheParentPage()
        {
            Engine.Reset();
            ScrollRect pagerScroll;
            ScrollRectSnap pager = MakePager(null, 2, out pagerScroll);
            var list = new GameObject("List").AddComponent<ScrollViewNested>();
            list.transform.SetParent(pagerScroll.content.GetChild(0), false);
            // The list scrolls only vertically, so a mostly sideways drag on it belongs to the
            // parent pager.
            list.horizontal = false;
            Engine.Frame();
            pager.UpdateScrollRectSnap();

            // The opening delta of -30 across and 2 down is mainly horizontal, so the whole
            // gesture goes to the pager.
            list.OnBeginDrag(Pointer(500, 0, -30, 2));
            list.OnDrag(Pointer(300, 0, -200, 0));
            list.OnEndDrag(Pointer(300, 0));

            Assert.True(Engine.RunUntil(() => pagerScroll.horizontalNormalizedPosition == 1f, 3f));
            Assert.Equal(1, pager._currentPage);
            // The list's vertical position stays at 1, so the gesture did not scroll the list.
            Assert.Equal(1f, list.verticalNormalizedPosition);
        }
    }
}
