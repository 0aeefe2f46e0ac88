/*
 * Base class for clickable 3D building areas. It ties a world-space marker to a screen-space tab,
 * tracks construction, and exposes the facility type and building camera. Start wires the tab
 * button to ClickToObject, which raises OnClick. SetActiveDetailTab switches both the tab object
 * and the per-frame UpdateTab that keeps the tab over TabPos, while StartBuilding and StopBuilding
 * keep IsBuilding and the tab's construction display in step.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class BuildingArea3D : BuildingArea
{
    /// <summary>
    /// Applied as the tag in Start, so these objects can be found by tag.
    /// </summary>
    public static string Tag = "BuildingArea3D";

    [Header("BuildingSetting")]
    [SerializeField] protected FacilityType facilityType;
    [SerializeField] protected DateTime timeEnd;
    [SerializeField] protected Collider buildingAreaCollider;

    [Header("CameraSetting")]
    [SerializeField] protected Camera groundCamera;
    [SerializeField] protected Camera buildingCamera;
    [SerializeField] protected RectTransform canvasRect;
    [SerializeField] protected Transform TabPos;

    [Header("SetInRunTime")]
    [SerializeField] protected Transform cameraPos;
    [SerializeField] protected Vector3 screenPos;
    [SerializeField] protected bool isEnableTab;

    [SerializeField] public bool IsBuilding { get; private set; }

    public event Action Onclick;

    public event Action OnClick;

    // Start is called before the first frame update
    void Start()
    {
        buildingTab.ButtonTab.onClick.AddListener(ClickToObject);
        tag = Tag;
    }

    public void SetEnableCollider(bool isEnable)
    {
        buildingAreaCollider.enabled = isEnable;
    }

    public Camera GetBuildingCamera() { return buildingCamera; }

    // Update is called once per frame
    void Update()
    {
        // Hidden tabs are not repositioned.
        if(isEnableTab)
            UpdateTab();
    }

    public void UpdateTab()
    {
        // Screen coordinates from the ground camera, with the origin at the bottom-left.
        screenPos = RectTransformUtility.WorldToScreenPoint(groundCamera, TabPos.position);
        float canvasReferenceWidth = 2220;

        float appliedWidth = (float)Screen.width;
        float appliedWidthRatio = canvasReferenceWidth / appliedWidth;
        // Moves the origin to the screen centre and scales to the 2220 reference width. On a 1110
        // by 600 screen, a point at (855, 300) becomes (300, 0), then times 2220/1110 = 2 it
        // becomes (600, 0). Screen.width / 2 is integer division, so odd sizes drop half a pixel.
        buildingTab.SetPos((screenPos - new Vector3(Screen.width / 2, Screen.height / 2)) * appliedWidthRatio);
    }

    public void SetTime(DateTime timeEnd)
    {
        this.timeEnd = timeEnd;
    }

    public void StartBuilding()
    {
        IsBuilding = true;
        // The tab's construction display follows the flag just set.
        buildingTab.ShowConstructionTab(IsBuilding);
    }

    public void StopBuilding()
    {
        IsBuilding = false;
        buildingTab.ShowConstructionTab(IsBuilding);
    }

    public override void UpdateLV(int lv, int nextLv)
    {
        base.UpdateLV(lv, nextLv);
    }


    public FacilityType GetFacilityType()
    {
        return facilityType;
    }

    public void SetUpdateTime(DateTime completionDate)
    {
        buildingTab.SetTimer(completionDate);
    }

    protected void ClickToObject()
    {
        // Checked first because invoking an event with no subscribers would throw.
        if (OnClick != null)
        {
            OnClick();
        }
    }

    public void SetActiveDetailTab(bool isActive)
    {
        isEnableTab = isActive;
        // Flag and object change together, so a hidden tab is also not moved each frame.
        buildingTab.gameObject.SetActive(isActive);
    }

    public override void PlayAnimUpgrade()
    {
        base.PlayAnimUpgrade();
    }
}
