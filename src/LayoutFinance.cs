/*
 * Gives four finance panels one shared height, derived from container's height and capped at
 * min_height. It runs on OnEnable and Start, and each frame only while isUpdateEditor is set. Each
 * setter writes only sizeDelta, so the anchors and pivots set in the scene decide how that height
 * is placed.
 */
using UnityEngine;
[ExecuteInEditMode]
public class LayoutFinance : MonoBehaviour
{
    [SerializeField]
    RectTransform financeContent;
    [SerializeField]
    RectTransform container;
    [SerializeField]
    RectTransform overviewContent;
    [SerializeField]
    RectTransform tvRightContent;
    [SerializeField]
    RectTransform sponserContent;
    [SerializeField]
    RectTransform ticketBonusContent;

    [Header("Show in Editor")]
    [Tooltip("RealtimeUpdate Only in Editor")]
    [SerializeField]
    bool isUpdateEditor = false;

    [Header("Setting FinanceContent")]
    [SerializeField]
    float min_height = 870f;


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
        if (isUpdateEditor)
        {
            UpdateLayout();
        }
    }

    public void UpdateLayout()
    {
        // Below min_height the panels get 4 units less than the container, so 800 gives 796. At or
        // above min_height they get min_height exactly, so 869 gives 865 but 870 gives 870.
        if (container.rect.height < min_height)
        {
            SetAllContents(container.rect.height - 4);
        }
        else
        {
            SetAllContents(min_height);

        }
    }

    /// <summary>
    /// Each setter writes a full sizeDelta, so the height passed here becomes each panel's final
    /// sizeDelta.y.
    /// </summary>
    void SetAllContents(float height)
    {
        SetOverviewContent(height);
        SetTvRightContent(height);
        SetSponserContent(height);
        SetTicketBonusContent(height);
    }
    void SetOverviewContent(float height)
    {
        overviewContent.sizeDelta = new Vector2(overviewContent.sizeDelta.x, height);
    }

    void SetTvRightContent(float height)
    {
        tvRightContent.sizeDelta = new Vector2(overviewContent.sizeDelta.x, height);
    }
    void SetSponserContent(float height)
    {
        sponserContent.sizeDelta = new Vector2(overviewContent.sizeDelta.x, height);
    }
    void SetTicketBonusContent(float height)
    {
        ticketBonusContent.sizeDelta = new Vector2(ticketBonusContent.sizeDelta.x, height);
    }
}
