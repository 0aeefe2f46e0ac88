/*
 * Lays out the training screen from the width-to-height ratio of trainingContent. Screens squarer
 * than 16:9 interpolate sizes between the 16:9 and 4:3 references, while wider screens interpolate
 * between 18.5:9 and 16:9 and use the min/max settings the other way round. Each pass positions
 * the top player/drill group and the bottom menu, sizes the right menu and badges, then places the
 * drill-selection sub-page and its card area. The card size is handed to three LayoutTableCards
 * objects together with a value chosen from the card height. Update reruns the layout every frame
 * while isUpdateEditor is set or the last read height was not positive.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LayoutTraining : MonoBehaviour
{
    [SerializeField] RectTransform trainingContent;
    [SerializeField] RectTransform container;
    [SerializeField] RectTransform main_container;

    [Space(10)]
    [Header("TraningMainContent")]
    [SerializeField] RectTransform selectPlayerDrillGroup;

    [SerializeField] RectTransform menuButtonGroup;
    [SerializeField] RectTransform rightButtonGroup;

    [Space(5)]
    [SerializeField] RectTransform selectPlayerGroup;
    [SerializeField] LayoutElement selectPlayerGroup_layoutElement;
    [SerializeField] RectTransform selectPlayerGroup_amount;

    [SerializeField] RectTransform buttonGroup;

    [SerializeField] RectTransform selectDrillGroup;
    [SerializeField] LayoutElement selectDrillGroup_layoutElement;
    [SerializeField] RectTransform selectDrillGroup_amount;

    [SerializeField] RectTransform countNotificationGroup;
    [SerializeField] RectTransform countNotificationIcon;

    [SerializeField] HorizontalLayoutGroup menuButtonGroup_horizontalLayout;

    [Space(5)]
    [SerializeField] RectTransform quickTraingPopupGroup;

    [Space(10)]
    [Header("SubPage")]
    [Space(2)]
    [Header("SelectDrillsContent")]
    [SerializeField] RectTransform selectDrillsContent;
    [SerializeField] RectTransform selectDrills_TabGroup;
    [SerializeField] RectTransform selectDrills_CardGroup;
    [SerializeField] RectTransform selectDrills_DropAreaGroup;
    [SerializeField] RectTransform selectDrills_ButtonGroup;

    [SerializeField] LayoutTableCards battingTableGroup;
    [SerializeField] LayoutTableCards fieldingTableGroup;
    [SerializeField] LayoutTableCards phyMetalGroup;

    [Tooltip("RealtimeUpdate Only in Editor")]
    [Header("Show in Editor")]
    [SerializeField] bool isUpdateEditor;

    [Header("Setting TrainingMainContent")]
    [SerializeField] float min_topContent_height;
    [SerializeField] float mid_topContent_height;
    [SerializeField] float max_topContent_height;

    [SerializeField] float min_bottomContent_height;
    [SerializeField] float mid_bottomContent_height;
    [SerializeField] float max_bottomContent_height;

    [Header("For Checking")]
    [SerializeField] float width;
    [SerializeField] float height;
    [SerializeField] float ratio;
    [SerializeField] bool isLess16x9;
    /// <summary>
    /// true only when the last pass used the fixed very-wide width for the drill content.
    /// </summary>
    [SerializeField] bool isIPhoneRatio;
    /// <summary>
    /// Holds the side margin computed on the last wide-screen pass, for inspection.
    /// </summary>
    public float test;

    [SerializeField] float topContent_layoutElement_min = 760;
    [SerializeField] float topContent_layoutElement_max = 760;

    [SerializeField] float bottomContent_hozLayoutPaddingSide_min = 200;
    [SerializeField] float bottomContent_hozLayoutPaddingSide_max = 400;


    [SerializeField] float rightContent_layoutElement_min = 160;
    [SerializeField] float rightContent_layoutElement_max = 200;

    [Header("Setting SubPage/SelectDrillContent")]
    [SerializeField] float max_selectDrillContent_height = 1046;
    [SerializeField] float mid_selectDrillContent_height = 800;
    [SerializeField] float selectDrillContent_side = 60;
    [SerializeField] float selectDrillContent_side_max = 140;
    [SerializeField] float selectDrillContent_top = 6;
    [SerializeField] float selectDrillContent_bottom = 6;

    [SerializeField] float selectDrill_tabGroup_height = 100;
    [SerializeField] float selectDrill_dropAreaGroup_height = 200;
    [SerializeField] float selectDrill_spaceInside = 6;

    /// <summary>
    /// Fixed width given to the drill content and card area once the ratio exceeds the 18.5:9
    /// reference.
    /// </summary>
    [SerializeField] float max_selectDrillContent_width = 1993.18f;
    [SerializeField] float max_verylongSelectDrillContent_width = 1785f;

    #region Mono
    void Start()
    {
        UpdateLayout();
    }

    void OnEnable()
    { 
        UpdateLayout();
    }

    void Update()
    {
        if (isUpdateEditor || height <= 0)
        {
            UpdateLayout();
        }
    }


    #endregion
    public void UpdateLayout()
    {

        width = trainingContent.rect.width;
        height = trainingContent.rect.height;
        // Before the first layout pass the height is zero; skip until Update sees a real height.
        if (height <= 0)
        {
            return;
        }
        ratio = width / height;
        isLess16x9 = LayoutRatio.IsLessThenRatio16x9(ratio);

        if (isLess16x9)
        {
            float topContent_height = LayoutRatio.GetBetweenValue(mid_topContent_height, max_topContent_height, LayoutRatio.RatioContent_16x9, LayoutRatio.RatioContent_4x3, ratio);
            // Example: if topContent_height equals mid_topContent_height, posYmenu is just
            // mid_bottomContent_height. Any extra top height shifts the top group up by half of
            // it.
            float posYmenu = mid_bottomContent_height + topContent_height / 2 - mid_topContent_height / 2;
            float ratio43 = (ratio - LayoutRatio.RatioContent_4x3) / (LayoutRatio.RatioContent_16x9- LayoutRatio.RatioContent_4x3);

            SetTop_TrainigMainContent(topContent_height, posYmenu);
            // The y value is posYmenu / 2 - height / 2, which centres a block of max height inside
            // the band from 0 up to posYmenu.
            SetBottom_TrainingMainContent(max_bottomContent_height, posYmenu / 2 - max_bottomContent_height / 2);

            selectPlayerGroup_layoutElement.preferredWidth = topContent_layoutElement_max;
            selectDrillGroup_layoutElement.preferredWidth = topContent_layoutElement_max;

            // Uses the current width of selectPlayerGroup, so the square badges follow that group;
            // a width of 760 gives 190 x 190.
            float selectDrillGroup_amount_width = selectPlayerGroup.rect.width / 4;


            selectPlayerGroup_amount.sizeDelta = new Vector2(selectDrillGroup_amount_width, selectDrillGroup_amount_width);
            selectDrillGroup_amount.sizeDelta = new Vector2(selectDrillGroup_amount_width, selectDrillGroup_amount_width);

            SetRightMenu_TrainingMainContent(rightContent_layoutElement_max);

            // Squarer screens get the smaller side padding, wider screens the larger one; the cast
            // truncates any fraction.
            menuButtonGroup_horizontalLayout.padding.left = (int) bottomContent_hozLayoutPaddingSide_min;
            menuButtonGroup_horizontalLayout.padding.right = (int)bottomContent_hozLayoutPaddingSide_min;

            float selectDrillContent_height = LayoutRatio.GetBetweenValue(mid_selectDrillContent_height, max_selectDrillContent_height, LayoutRatio.RatioContent_16x9, LayoutRatio.RatioContent_4x3, ratio);
            // Five sixths of the gap that would centre the content vertically. Example: height
            // 1536 and content 1046 give 245 * 5 / 6, about 204. It is negated when passed on
            // because the content hangs from the top edge.
            float posYSelectDrillGroup = (height / 2 - (selectDrillContent_height / 2)) / 6 * 5;

            // Example with defaults: 1046 - 100 - 200 - 12 leaves 734 for the cards.
            float selectDrill_cardHeight = selectDrillContent_height - selectDrill_tabGroup_height - selectDrill_dropAreaGroup_height - (selectDrill_spaceInside*2);
            float selectDrill_cardWidth = width - (selectDrillContent_side*2);

            SetSelectDrillsContent(selectDrillContent_height , selectDrill_cardWidth , -posYSelectDrillGroup);
            // Puts the card area's top edge the tab height plus one gap below a line half the
            // content height above centre. Example: 523 - (367 + 100 + 6) = 50.
            SetSelectDrills_CardsGroup(selectDrill_cardHeight, selectDrill_cardWidth, selectDrillContent_height/2 - (selectDrill_cardHeight/2 + selectDrill_tabGroup_height + (selectDrill_spaceInside * 1)));

            isIPhoneRatio = false;
        }
        else
        {
           
            // Top and bottom heights shrink from mid at 16:9 toward min at 18.5:9, and extrapolate
            // past either end.
            float topContent_height = LayoutRatio.GetBetweenValue(min_topContent_height, mid_topContent_height, LayoutRatio.RatioContent_18_5x9, LayoutRatio.RatioContent_16x9, ratio);
            float bottomContent_height = LayoutRatio.GetBetweenValue(min_bottomContent_height, mid_bottomContent_height, LayoutRatio.RatioContent_18_5x9, LayoutRatio.RatioContent_16x9, ratio);

            // The top group sits directly on top of the menu, which starts at y 0.
            SetTop_TrainigMainContent(topContent_height, bottomContent_height);
            SetBottom_TrainingMainContent(bottomContent_height, 0);

            selectPlayerGroup_layoutElement.preferredWidth = topContent_layoutElement_min;
            selectDrillGroup_layoutElement.preferredWidth = topContent_layoutElement_min;

            float selectDrillGroup_amount_width = selectPlayerGroup.rect.width / 4;
            selectPlayerGroup_amount.sizeDelta = new Vector2(selectDrillGroup_amount_width, selectDrillGroup_amount_width);
            selectDrillGroup_amount.sizeDelta = new Vector2(selectDrillGroup_amount_width, selectDrillGroup_amount_width);

            SetRightMenu_TrainingMainContent(rightContent_layoutElement_min);

            menuButtonGroup_horizontalLayout.padding.left = (int)bottomContent_hozLayoutPaddingSide_max;
            menuButtonGroup_horizontalLayout.padding.right = (int)bottomContent_hozLayoutPaddingSide_max;

            // Example: a ratio halfway between 2.01 and 2.436 gives 100 with the defaults. Ratios
            // past 2.436 would extrapolate above 140, so the next check caps the value.
            float side = LayoutRatio.GetBetweenValue(selectDrillContent_side, selectDrillContent_side_max, LayoutRatio.RatioContent_16x9, LayoutRatio.RatioContent_18_5x9, ratio);
            if (side > selectDrillContent_side_max)
            {
                side = selectDrillContent_side_max;
            }
            test = side;

            // Example: height 1080 gives 1080 - 6 - 6 - 100 - 200 - 12 = 756.
            float selectDrill_cardHeight = height - selectDrillContent_bottom - selectDrillContent_top - selectDrill_tabGroup_height - selectDrill_dropAreaGroup_height - (selectDrill_spaceInside * 2);
            float selectDrill_cardWidth = width - (side * 2);

            // Beyond 18.5:9 the drill content and cards use the fixed
            // max_verylongSelectDrillContent_width instead of the width less the side margins.
            if (ratio> LayoutRatio.RatioContent_18_5x9)
            {
                SetSelectDrillsContent(height - selectDrillContent_bottom - selectDrillContent_top, max_verylongSelectDrillContent_width, -selectDrillContent_top);
                SetSelectDrills_CardsGroup(selectDrill_cardHeight, max_verylongSelectDrillContent_width, height / 2 - (selectDrill_cardHeight / 2 + selectDrill_tabGroup_height + (selectDrill_spaceInside * 1)));
                isIPhoneRatio = true;
            }
            else
            {
                SetSelectDrillsContent(height - selectDrillContent_bottom - selectDrillContent_top, selectDrill_cardWidth, -selectDrillContent_top);
                SetSelectDrills_CardsGroup(selectDrill_cardHeight, selectDrill_cardWidth, height/2  - (selectDrill_cardHeight / 2 + selectDrill_tabGroup_height + (selectDrill_spaceInside * 1)));
                isIPhoneRatio = false;
            }
        }   
    }

    //////////////mainContent
    void SetTop_TrainigMainContent(float height, float posY)
    {
        // Anchored to the bottom and stretched horizontally, so posY is the distance of its bottom
        // edge above the parent's bottom.
        selectPlayerDrillGroup.pivot = new Vector2(0.5f, 0);
        selectPlayerDrillGroup.anchorMin = new Vector2(0, 0);
        selectPlayerDrillGroup.anchorMax = new Vector2(1, 0);
        selectPlayerDrillGroup.anchoredPosition = new Vector2(0, posY);
        selectPlayerDrillGroup.sizeDelta = new Vector2(selectPlayerDrillGroup.sizeDelta.x, height);
    }

    void SetBottom_TrainingMainContent(float height, float posY)
    {
        menuButtonGroup.pivot = new Vector2(0.5f, 0);
        menuButtonGroup.anchorMin = new Vector2(0, 0);
        menuButtonGroup.anchorMax = new Vector2(1, 0);
        menuButtonGroup.anchoredPosition = new Vector2(0, posY);
        // Copies the top group's horizontal sizeDelta so both stretched groups get the same side
        // insets.
        menuButtonGroup.sizeDelta = new Vector2(selectPlayerDrillGroup.sizeDelta.x, height);

        // Puts the quick-training popup group at the menu's top edge.
        quickTraingPopupGroup.anchoredPosition = new Vector2(0, posY+height);
    }

    void SetRightMenu_TrainingMainContent(float width)
    {
        // Anchored to the right edge and stretched vertically, so sizeDelta.x is the full width.
        rightButtonGroup.pivot = new Vector2(1, 0.5f);
        rightButtonGroup.anchorMin = new Vector2(1, 0);
        rightButtonGroup.anchorMax = new Vector2(1, 1);
        rightButtonGroup.sizeDelta = new Vector2(width, rightButtonGroup.sizeDelta.y);

        countNotificationGroup.sizeDelta = new Vector2(width/2, width / 2);
        // (width / 5) * 2.5 equals width / 2, so the icon matches the group. Example: 160 gives 80
        // x 80 for both.
        countNotificationIcon.sizeDelta = new Vector2((width/5)*2.5f, (width / 5) * 2.5f);

    }

    //////////////subPage selectDrillContent
    void SetSelectDrillsContent(float height, float width, float posY)
    {
        // With anchors collapsed to the top centre, sizeDelta is the absolute size and a negative
        // posY moves the content down.
        selectDrillsContent.pivot = new Vector2(0.5f, 1f);
        selectDrillsContent.anchorMin = new Vector2(0.5f, 1f);
        selectDrillsContent.anchorMax = new Vector2(0.5f, 1f);
        selectDrillsContent.anchoredPosition = new Vector2(0, posY);
        selectDrillsContent.sizeDelta = new Vector2(width, height);
    }

    void SetSelectDrills_CardsGroup(float height , float width , float posY)
    {
        selectDrills_CardGroup.pivot = new Vector2(0.5f, 0.5f);
        selectDrills_CardGroup.anchorMin = new Vector2(0.5f, 0.5f);
        selectDrills_CardGroup.anchorMax = new Vector2(0.5f, 0.5f);
        selectDrills_CardGroup.anchoredPosition = new Vector2(0, posY);
        selectDrills_CardGroup.sizeDelta = new Vector2(width, height);

        // Each table receives the same card area size.
        battingTableGroup.SetFixedSpace(width, height);
        fieldingTableGroup.SetFixedSpace(width, height);
        phyMetalGroup.SetFixedSpace(width, height);

        UpdateAllCardAndFont(height);
    }

    void SetSelectDrills_InsideCardsGroup(float height, float width, int numCard)
    {
        battingTableGroup.Set(width, height, numCard);
        fieldingTableGroup.Set(width, height, numCard);
        phyMetalGroup.Set(width, height, numCard);

        UpdateAllCardAndFont(height);
    }

    /// <summary>
    /// Passes 26 to every table's UpdateAllCard below a card height of 480, and 30 from 480 up.
    /// </summary>
    void UpdateAllCardAndFont(float cardheight)
    {
        if (cardheight < 480f)
        {
            battingTableGroup.UpdateAllCard(26f);
            fieldingTableGroup.UpdateAllCard(26f);
            phyMetalGroup.UpdateAllCard(26f);
        }
        else
        {
            battingTableGroup.UpdateAllCard(30f);
            fieldingTableGroup.UpdateAllCard(30f);
            phyMetalGroup.UpdateAllCard(30f);
        }
    }
}
