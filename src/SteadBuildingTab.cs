/*
 * Holds a set of building tabs and the one currently chosen. ShowStead records in iBuilding the
 * index of the tab whose IsBuilding is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteadBuildingTab : BuildingTab
{
    [SerializeField] private BuildingTab[] buildingTab;
    [SerializeField] private BuildingTab currentbuildingTab;
    [SerializeField] private int iBuilding;

    /// <summary>
    /// If several tabs are building, the last one wins; iBuilding stays -1 when none is building or
    /// the array is empty.
    /// </summary>
    public void ShowStead()
    {
        iBuilding = -1;
        for (int i = 0; i < buildingTab.Length; i++)
        {
            if (buildingTab[i].IsBuilding)
            {
                iBuilding = i;
            }
        }
    }

    /// <summary>
    /// Only stores the tab; nothing here refreshes the view.
    /// </summary>
    public void SetBuildingTab(BuildingTab currentbuildingTab)
    {
        this.currentbuildingTab = currentbuildingTab;
    }
}
