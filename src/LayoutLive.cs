/*
 * Sizes the live screen's statistics and fan panels from measured sizes. Depending on
 * liveContent's aspect ratio, the statistics panel either gets a fixed height anchored to the top
 * or stretches to its parent with fixed offsets. The fan panel takes containGroup's height, capped
 * at min_fancontent_height. UpdateLayout runs on OnEnable and Start, and Update repeats it while
 * isUpdateEditor is set or the last measured height was zero or less.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutLive : MonoBehaviour
{
    [SerializeField]
    RectTransform liveContent;
    [SerializeField]
    RectTransform container;
    [SerializeField]
    RectTransform containGroup;
    [SerializeField]
    RectTransform statisticsContent;
    [SerializeField]
    RectTransform fanContent;

    [Header("Show in Editor")]
    [Tooltip("RealtimeUpdate Only in Editor")]
    [SerializeField]
    bool isUpdateEditor = false;

    /// <summary>
    /// UpdateLayout writes these on each pass, and they are serialized so the last measured size
    /// and ratio show in the inspector.
    /// </summary>
    [Header("For Checking")]
    [SerializeField]
    float width;
    [SerializeField]
    float height;
    [SerializeField]
    float ratio;
    [SerializeField]
    bool isLess16x9;
    /// <summary>
    /// Holds containGroup's height from the latest pass that got past the zero-height check.
    /// </summary>
    public float test;

    [Header("Setting LiveContent")]

    [Header("StatisticsContent")]
    [SerializeField]
    float min_statcontent_height = 470f;


    [SerializeField]
    Vector2 statcontent_offsetMin = new Vector2(14.5f, 135f);
    [SerializeField]
    Vector2 statcontent_offsetMax = new Vector2(14.5f, 0f);

    [Header("FanContent")]
    [SerializeField]
    float min_fancontent_height = 583.98f;

    // Use this for initialization
    void Start()
    {
        UpdateLayout();
    }

    void OnEnable()
    {
        UpdateLayout();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (isUpdateEditor || height <= 0)
        {
            UpdateLayout();
        }
    }

    public void UpdateLayout()
    {
        width = liveContent.rect.width;
        height = liveContent.rect.height;
        // Before the first layout pass the height is zero; skip until Update sees a real height.
        if (height <= 0)
        {
            return;
        }
        ratio = width / height;
        isLess16x9 = LayoutRatio.IsLessThenRatio16x9(ratio);
        // When LayoutRatio.IsLessThenRatio16x9 returns true, the statistics panel is pinned to the
        // top at min_statcontent_height; otherwise it fills its parent minus the configured
        // offsets.
        if (isLess16x9)
        {
            SetMinStatContent(min_statcontent_height);
        }
        else
        {
            SetFullStatContent();
        }
        test = containGroup.rect.size.y;
        // The fan height is the smaller of containGroup's height and min_fancontent_height: 500
        // gives 500, and 700 gives 583.98.
        if (containGroup.rect.size.y < min_fancontent_height)
        {
            SetMinFanContent(containGroup.rect.size.y);
        }
        else
        {
            SetMinFanContent(min_fancontent_height);
        }
    }

    /// <summary>
    /// Anchors the panel to the top edge and stretches it horizontally; only the height changes,
    /// and sizeDelta.x keeps the horizontal inset as it was.
    /// </summary>
    void SetMinStatContent(float height)
    {
        statisticsContent.pivot = new Vector2(0.5f, 1);
        statisticsContent.anchorMin = new Vector2(0, 1);
        statisticsContent.anchorMax = new Vector2(1, 1);
        statisticsContent.sizeDelta = new Vector2(statisticsContent.sizeDelta.x, height);
    }

    /// <summary>
    /// Full-stretch anchors make offsets decide the size instead of sizeDelta. With the defaults,
    /// the left edge sits 14.5 units in, the bottom 135 units up from the parent's bottom, and the
    /// top meets the parent's top.
    /// </summary>
    void SetFullStatContent()
    {
        statisticsContent.pivot = new Vector2(0.5f, 1);
        statisticsContent.anchorMin = new Vector2(0, 0);
        statisticsContent.anchorMax = new Vector2(1, 1);
        statisticsContent.offsetMin = statcontent_offsetMin;
        statisticsContent.offsetMax = statcontent_offsetMax;
    }

    /// <summary>
    /// Same top-anchored, horizontally stretched setup as SetMinStatContent, applied to the fan
    /// panel with the height passed in.
    /// </summary>
    void SetMinFanContent(float height)
    {
        fanContent.pivot = new Vector2(0.5f, 1);
        fanContent.anchorMin = new Vector2(0, 1);
        fanContent.anchorMax = new Vector2(1, 1);
        fanContent.sizeDelta = new Vector2(fanContent.sizeDelta.x, height);
    }
}
