/*
 * Groups several sub-building areas behind one collider and switches between three views.
 * ToOutSide leaves only the group clickable. ToInside turns the group collider off and each
 * sub-building's collider and tab on. ToSeeAnyBuilding turns all of them off, and Start puts the
 * group in the outside view.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BuildingAreaGroup3D : BuildingArea3D
{
    [Header("SubBuildingSetting")]
    [SerializeField] private BuildingArea3D[] subBuilding;

    [SerializeField] private bool isInside;
    [SerializeField] private bool isSeeAnyBuilding;
    [SerializeField] private GameObject prefab;

    // Start is called before the first frame update
    void Start()
    {
        buildingTab.ButtonTab.onClick.AddListener(ClickToObject);
        tag = BuildingArea3D.Tag;
        // Fetches the level 0 Stadium model from Ground3DBuildingManager, whatever this group's
        // own facility type.
        prefab = Ground3DBuildingManager.Instance.GetGroundBuilding3D(FacilityType.Stadium, 0);
        ToOutSide();
    }

    public bool IsInside() { return isInside; }
    public bool IsSeeAnyBuilding() { return isSeeAnyBuilding; }

    public void ToInside()
    {
        // With no sub-buildings, each view method does nothing and leaves colliders and flags
        // unchanged.
        if (subBuilding != null && subBuilding.Length > 0)
        {
            SetEnableCollider(false);
            for (int i = 0; i < subBuilding.Length; i++)
            {
                subBuilding[i].SetEnableCollider(true);
                subBuilding[i].SetActiveDetailTab(true);
            }
            // isInside and isSeeAnyBuilding are never both set; the outside view clears both.
            isInside = true;
            isSeeAnyBuilding = false;
        }
    }

    public void ToSeeAnyBuilding()
    {
        if (subBuilding != null && subBuilding.Length > 0)
        {
            SetEnableCollider(false);
            for (int i = 0; i < subBuilding.Length; i++)
            {
                subBuilding[i].SetEnableCollider(false);
                subBuilding[i].SetActiveDetailTab(false);
            }
            isInside = false;
            isSeeAnyBuilding = true;
        }
    }

    public void ToOutSide()
    {
        if (subBuilding != null && subBuilding.Length > 0)
        {
            SetEnableCollider(true);
            for (int i = 0; i < subBuilding.Length; i++)
            {
                subBuilding[i].SetEnableCollider(false);
                subBuilding[i].SetActiveDetailTab(false);
            }
            isInside = false;
            isSeeAnyBuilding = false;
        }
    }

    public BuildingArea3D[] GetSubBuilding()
    {
        return subBuilding;
    }
}
