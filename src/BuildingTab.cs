/*
 * Screen-space label for one building: shows its level or MAX, toggles an extra panel while
 * construction is running, and counts down to a completion time against DataManager's server time.
 * ShowConstructionTab records the building flag that the panel follows, and UpdateTimer only
 * rewrites the countdown while that panel is visible.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingTab : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI dayText;
    [SerializeField] private TextMeshProUGUI hourText;
    [SerializeField] private TextMeshProUGUI minText;

    [SerializeField] private GameObject extendTab;

    [SerializeField] public Button ButtonTab;

    [SerializeField] private DateTime completionDate;
    
    [SerializeField] private RectTransform rect;
    
    [Header("Show only in editor")]
    [SerializeField] private GameObject area;
    
    [SerializeField]
    public Vector3 Offset = new Vector3();
    
    [SerializeField] public bool IsBuilding { get; private set; }
    
    /// <summary>
    /// Hides the area object and caches the RectTransform that the positioning helpers write to.
    /// </summary>
    void Start ()
    {
        area.SetActive(false);
        IsBuilding = false;
        rect = GetComponent<RectTransform>();
    }

    public RectTransform GetRect()
    {
        return rect;
    }
    
    public void SetPos(Vector3 pos)
    {
        rect.anchoredPosition = pos;  
    }
    
    public void SetPos3D(Vector3 pos)
    {
        rect.anchoredPosition3D = pos;  
    }
    
    public void SetLocalPos(Vector3 pos)
    {
        rect.localPosition = pos;  
    }
    
    public virtual void ShowConstructionTab(bool isBuilding)
    {
        IsBuilding = isBuilding;
        extendTab.SetActive(IsBuilding);
    }

    public virtual void UpdateConstructionTab()
    {
        extendTab.SetActive(IsBuilding);
    }

    public void SetLV(int lv)
    {
        levelText.text = lv.ToString();
    }
    
    public void SetMaxLV()
    {
        levelText.text = "MAX";
    }

    /// <summary>
    /// Each label gets one component of the remaining TimeSpan, not a running total: 1 day 3 hours
    /// 20 minutes left shows 1, 3 and 20, and a time already passed gives zero or negative
    /// components.
    /// </summary>
    public void SetTimer(DateTime completionDate)
    {
        this.completionDate = completionDate;
        int day = Mathf.CeilToInt((float) (completionDate - Singleton<DataManager>.Instance.ServerTime).Days);
        int hour = Mathf.CeilToInt((float) (completionDate - Singleton<DataManager>.Instance.ServerTime).Hours);
        int min = Mathf.CeilToInt((float) (completionDate - Singleton<DataManager>.Instance.ServerTime).Minutes);
        dayText.text = day.ToString();
        hourText.text = hour.ToString();
        minText.text = min.ToString();
    }

    public void UpdateTimer(DateTime completionDate)
    {
        // Skipped while the construction panel is hidden, so callers can poll this every step.
        if (extendTab.activeSelf)
        {
            SetTimer(completionDate);
        }
    }
}
