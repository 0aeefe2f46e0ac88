/*
 * Shows one facility as a map button: its level or "MAX", its building sprite, and, while its
 * upgrade is running, a days/hours/minutes countdown. OpenBuilding must be called before the
 * others take effect, since a closed node reports no max level, stays hidden and keeps its toggle
 * off. SetButtonNode pulls level and upgrade state from the club data, SetConstruct records
 * whether this facility is the one being upgraded, and Update then re-runs SetTimer each frame
 * against the stored end time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class BuildingButtonNode : MonoBehaviour
{
    [SerializeField] private Image building;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI dayText;
    [SerializeField] private TextMeshProUGUI hourText;
    [SerializeField] private TextMeshProUGUI minText;
    [SerializeField] private RectTransform constructTab;
    [SerializeField] public Toggle BuildingToggle;

    /// <summary>
    /// Facility this node shows; set on each SetButtonNode call.
    /// </summary>
    private FacilityType facilityType;
    /// <summary>
    /// Upgrade end time in UTC, reused by Update to refresh the countdown.
    /// </summary>
    private DateTime timeEnd;
    /// <summary>
    /// Mirrors the construct tab's visibility; together with isOpen it gates the per-frame timer
    /// refresh.
    /// </summary>
    private bool isBuilding;
    /// <summary>
    /// Open/closed gate set by OpenBuilding; starts false, so a node never opened stays hidden and
    /// reads as off.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// Rebuilds the node from club data: level text, construct tab, countdown and sprite; call
    /// again whenever level or upgrade state changes.
    /// </summary>
    public void SetButtonNode(FacilityType facility)
    {
        facilityType = facility;

        int lv = HomeGroundHelper.GetFacilityLevel(facilityType);
        bool isMax = false;
        // A failing max-level lookup is only logged, and isMax stays false, so the plain level
        // number is shown instead.
        try
        {
            if (isOpen)
            {
                isMax = HomeGroundHelper.GetMaxLevel(facilityType) == lv;

            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
        if (isMax)
        {
            levelText.text = "MAX";

        }
        else
        {
            levelText.text = "" + lv;
        }

        // The construct tab shows only when the club's single current upgrade is this facility.
        SetConstruct(Singleton<UserManager>.Instance.ClubData.CurrentFacilityUpgrade == facilityType);
        // The timer is filled for every node, but Update keeps it ticking only while this node is
        // building and open.
        SetTimer(Singleton<UserManager>.Instance.ClubData.FacilityUpgradeDoneDate.ToUniversalTime());
        timeEnd = Singleton<UserManager>.Instance.ClubData.FacilityUpgradeDoneDate.ToUniversalTime();
        building.sprite = GroundBuildingManager.Instance.GetGroundBuildingSprite(facilityType, lv);
    }

    /// <summary>
    /// Shows time left as completion minus server time, split into TimeSpan parts: 1 day 3 h 20 min
    /// ahead gives "1", "3", "20". Once the end has passed, the parts turn negative.
    /// </summary>
    public void SetTimer(DateTime completionDate)
    {
        timeEnd = completionDate;
        TimeSpan ts = completionDate - Singleton<DataManager>.Instance.ServerTime;
        dayText.text = ts.Days.ToString();
        hourText.text = ts.Hours.ToString();
        minText.text = ts.Minutes.ToString();
    }

    /// <summary>
    /// Also stores the flag, because Update reads it to decide whether to keep ticking.
    /// </summary>
    public void SetConstruct(bool isBuilding)
    {
        constructTab.gameObject.SetActive(isBuilding);
        this.isBuilding = isBuilding;
    }

    /// <summary>
    /// A closed node is forced inactive whatever isActive asks for.
    /// </summary>
    public void SetBuildingActive(bool isActive)
    {
        if (isOpen)
        {
            gameObject.SetActive(isActive);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OpenBuilding(bool isOpen)
    {
        this.isOpen = isOpen;
    }

    /// <summary>
    /// Toggle state seen through the open gate: a closed node reads false, and writing to it forces
    /// its toggle off.
    /// </summary>
    public bool isOn
    {
        get
        {
            if (isOpen)
            {
                if (BuildingToggle.isOn)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (isOpen)
            {
                BuildingToggle.isOn = value;
            }
            else
            {
                BuildingToggle.isOn = false;
            }
        }
    }
    /// <summary>
    /// Refreshes the countdown every frame, but only while an upgrade is running and the node is
    /// open.
    /// </summary>
    private void Update()
    {
        if (isBuilding && isOpen)
        {
            SetTimer(timeEnd);
        }
    }
}
