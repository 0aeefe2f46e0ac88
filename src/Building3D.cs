/*
 * Keeps one instantiated 3D model for each level of a facility and shows only the model that
 * matches LV. LoadAllLV copies the manager's level templates, from the current level upward, into
 * this object's own list under EmptyArea. ShowModelCurrentLevel then turns those copies on or off
 * against LV and records the shown entry in currentLVBuilding, which UpgradeToNextLV reads to find
 * the following level. LoadAllLV must run first, or the other methods find an empty list.
 */
using UnityEngine;
public class Building3D : BuildingArea3D
{
    [Header("3DModelSetting")]
    [SerializeField] private GameObject EmptyArea;
    [SerializeField] private Ground3DBuildingManager.Building3DList building;
    [SerializeField] private Ground3DBuildingManager.Building3DLevelList currentLVBuilding;

    // Start is called before the first frame update
    void Start()
    {
        // A click on the floating tab goes to ClickToObject, which raises OnClick.
        buildingTab.ButtonTab.onClick.AddListener(ClickToObject);
        tag = BuildingArea3D.Tag;
    }

    public void LoadAllLV()
    {
        foreach (Ground3DBuildingManager.Building3DLevelList bl in Ground3DBuildingManager.Instance.GetBuilding3DLevelList(facilityType).buildingLevel)
        {
            if (bl.level >= LV)
            {
                // The template is deactivated before copying, so the new instance starts inactive
                // until ShowModelCurrentLevel picks it. The shared template is left inactive too.
                bl.building3D.SetActive(false);
                GameObject building3D = GameObject.Instantiate(bl.building3D, EmptyArea.transform);

                // A fresh entry is built so the stored list holds the scene instance rather than
                // the template.
                var levelEntry = new Ground3DBuildingManager.Building3DLevelList();
                levelEntry.level = bl.level;
                levelEntry.nextLevel = bl.nextLevel;
                levelEntry.buildingIconSprite = bl.buildingIconSprite;
                levelEntry.building3D = building3D;
                building.buildingLevel.Add(levelEntry);
            }
        }
    }

    public void UpgradeToNextLV()
    {
        // The current entry's nextLevel is used as a level key, and that entry's own nextLevel
        // comes back. With entries 1→2 and 2→3 while on level 1, this returns 3, and UpdateLV(2,
        // 3) follows.
        var nextLV = FindNextLevel(currentLVBuilding.nextLevel);
        if(nextLV != -1)
        {
            UpdateLV(currentLVBuilding.nextLevel, nextLV);
            ShowModelCurrentLevel();
        }

    }

    /// <summary>
    /// Returns the nextLevel of the first entry whose level matches, or -1 when none does;
    /// UpgradeToNextLV treats -1 as no upgrade.
    /// </summary>
    public int FindNextLevel(int level)
    {
        foreach (Ground3DBuildingManager.Building3DLevelList bl in building.buildingLevel)
        {
            if(bl.level == level)
            {
                return bl.nextLevel;
            }
        }
        return -1;
    }

    public void ShowModelCurrentLevel()
    {
        foreach(Ground3DBuildingManager.Building3DLevelList bl in building.buildingLevel)
        {
            // Active state changes only when it differs from the wanted state. If no entry matches
            // LV, every model is hidden and currentLVBuilding keeps its old value; with duplicate
            // levels the last match wins.
            if(bl.level != LV)
            {
                if (bl.building3D.activeSelf)
                    bl.building3D.SetActive(false);
            }
            else
            {
                if(!bl.building3D.activeSelf)
                    bl.building3D.SetActive(true);
                currentLVBuilding = bl;
            }
        }
    }

    public override void UpdateLV(int lv, int nextLv)
    {
        base.UpdateLV(lv, nextLv);
        ShowModelCurrentLevel();
    }
}
