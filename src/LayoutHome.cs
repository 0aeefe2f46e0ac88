/*
 * Lays out the home screen from homeContent's measured size. It places a match preview strip
 * across the top, then a season group at the right and a match report beside it on the next row,
 * and finally stretches container to hold them all; two club badges move vertically with the
 * aspect ratio. UpdateLayout runs on Awake, OnEnable and Start, and Update repeats it only while
 * the last measured height was zero or less. The setters must run in order, because later ones
 * read the rect sizes that earlier ones wrote.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutHome : MonoBehaviour
{
    [SerializeField]
    RectTransform homeContent;
    [SerializeField]
    RectTransform container;
    [SerializeField]
    RectTransform matchPreviewGroup;
    [SerializeField]
    RectTransform matchReportGroup;
    [SerializeField]
    RectTransform seasonGroup;
    [SerializeField]
    RectTransform clubFameBadge_home;
    [SerializeField]
    RectTransform clubFameBadge_away;

    [Header("Show in Editor")]
    [Tooltip("RealtimeUpdate Only in Editor")]
    [SerializeField]
    bool isUpdateEditor = false;

    [Header("Setting")]
    [SerializeField]
    float top;
    [SerializeField]
    float bottom;
    [SerializeField]
    float side;
    [SerializeField]
    float space;
    [SerializeField]
    float insideSpace;
    [SerializeField]
    float homeContent_maxsize;
    [SerializeField]
    float matchPreview_bottom;

    /// <summary>
    /// UpdateLayout writes these on each pass, and they are serialized so the last measured size
    /// and ratio show in the inspector.
    /// </summary>
    [Header("For Check")]
    [SerializeField]
    float width;
    [SerializeField]
    float height;
    [SerializeField]
    float ratio;
    [SerializeField]
    bool isLess16x9;

    [SerializeField]
    float homeContent_minsize = 686f;
    [SerializeField]
    float clubFameBadge_height_min = -117f;
    [SerializeField]
    float clubFameBadge_height_max = -90f;

    // Use this for initialization
    void Start()
    {
        UpdateLayout();
    }

    void OnEnable()
    {
        UpdateLayout();
    }

    private void Awake()
    {

        UpdateLayout();
    }

    public void UpdateLayout()
    {
        width = homeContent.rect.width;
        height = homeContent.rect.height;
        // Before the first layout pass the height is zero; skip until Update sees a real height.
        if (height <= 0)
        {
            return;
        }
        ratio = width / height;
        isLess16x9 = LayoutRatio.IsLessThenRatio16x9(ratio);
        // When LayoutRatio.IsLessThenRatio16x9 returns true for this ratio, the preview takes
        // homeContent_maxsize and the badges sit at clubFameBadge_height_max. Otherwise both
        // follow the screen height and ratio, as computed below.
        if (isLess16x9)
        {
            SetMatchPreviewGroup(homeContent_maxsize);
            SetClubFameBadge(clubFameBadge_height_max);
        }
        else
        {
            // The preview height is the space left below the top margin and above
            // matchPreview_bottom, floored at homeContent_minsize. With height 1080, top 20 and
            // matchPreview_bottom 300 it is 760; with height 900 it would be 580, so 686 is used
            // instead.
            float mHeight = height - top - matchPreview_bottom;
            if (mHeight > homeContent_minsize)
            {
                SetMatchPreviewGroup(height - top - matchPreview_bottom);
            }
            else
            {
                SetMatchPreviewGroup(homeContent_minsize);

            }

            // The badge Y comes from GetBetweenValue, given both badge heights, the 16x9 and
            // 18.5x9 ratio constants and the current ratio. It is then kept no lower than
            // clubFameBadge_height_min, which is -117 by default.
            float logoPosY = LayoutRatio.GetBetweenValue(clubFameBadge_height_max, clubFameBadge_height_min, LayoutRatio.RatioContent_16x9, LayoutRatio.RatioContent_18_5x9, ratio);
            if(logoPosY < clubFameBadge_height_min)
            {
                logoPosY = clubFameBadge_height_min;
            }
            SetClubFameBadge(logoPosY);
        }


        // Order matters: the season and report rows read matchPreviewGroup's new height, the
        // report width subtracts seasonGroup's width, and the container sums the preview and
        // report heights.
        SetSeasonGroup();
        SetMatchReportGroup();
        SetContainerGroup();


    }



    /// <summary>
    /// Stretches the preview across the top of its parent, inset by side on both edges because
    /// sizeDelta.x is -2 * side. Its top sits top units below the parent's top, and it gets the
    /// height passed in.
    /// </summary>
    void SetMatchPreviewGroup(float height)
    {
        matchPreviewGroup.pivot = new Vector2(0.5f, 1f);
        matchPreviewGroup.anchorMin = new Vector2(0, 1);
        matchPreviewGroup.anchorMax = new Vector2(1, 1);
        matchPreviewGroup.anchoredPosition = new Vector2(0, -top);
        matchPreviewGroup.sizeDelta = new Vector2(-side * 2, height);

    }

    void SetMatchReportGroup()
    {
        matchReportGroup.pivot = new Vector2(0, 1);
        matchReportGroup.anchorMin = new Vector2(0, 1);
        matchReportGroup.anchorMax = new Vector2(1, 1);
        // The report starts side units in from the left and space units below the preview. Its
        // width is the parent's width less both side margins, the season group's width and
        // insideSpace.
        matchReportGroup.anchoredPosition = new Vector2(side, -(top + matchPreviewGroup.rect.height + space));
        matchReportGroup.sizeDelta = new Vector2(-(side * 2 + seasonGroup.rect.width + insideSpace), matchReportGroup.sizeDelta.y);

    }

    void SetSeasonGroup()
    {
        seasonGroup.pivot = new Vector2(0.5f, 1);
        seasonGroup.anchorMin = new Vector2(1, 1);
        seasonGroup.anchorMax = new Vector2(1, 1);
        // Only Y is set, matching the report's row; X keeps its value from the scene.
        seasonGroup.anchoredPosition = new Vector2(seasonGroup.anchoredPosition.x, -(top + matchPreviewGroup.rect.height + space));

    }

    void SetContainerGroup()
    {
        container.pivot = new Vector2(0.5f, 1);
        container.anchorMin = new Vector2(0, 1);
        container.anchorMax = new Vector2(1, 1);
        // With top 20, preview 760, space 16, report 300 and bottom 20, the container becomes 1116
        // units tall; its width sizeDelta is kept.
        container.sizeDelta = new Vector2(container.sizeDelta.x, top + matchPreviewGroup.rect.height + space + matchReportGroup.rect.height + bottom);
    }

    /// <summary>
    /// Both badges get the same Y and keep their own X.
    /// </summary>
    void SetClubFameBadge(float posY)
    {
        clubFameBadge_home.anchoredPosition = new Vector2(clubFameBadge_home.anchoredPosition.x, posY);
        clubFameBadge_away.anchoredPosition = new Vector2(clubFameBadge_away.anchoredPosition.x, posY);

    }

    // Update is called once per frame
    void Update()
    {
        // This retries only while the last measured height was zero or less. After a positive
        // measurement, later size changes are applied only through Awake, OnEnable, Start or an
        // outside call to UpdateLayout.
        if (height <= 0)
        {
            UpdateLayout();
        }
    }
}
