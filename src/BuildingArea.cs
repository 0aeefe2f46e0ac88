/*
 * Abstract Unity component that stores a building's level and mirrors it on its linked
 * BuildingTab, which shows MAX once the level equals the cap passed in.
 */
using UnityEngine;

public abstract class BuildingArea : MonoBehaviour {
    
    [SerializeField] public BuildingTab buildingTab;
    
    [SerializeField] public int LV { get; protected set; }

    public virtual void PlayAnimUpgrade()
    {
        
    }
    public virtual void UpdateLV(int lv, int nextLv)
    {
        LV = lv;
        if (LV == nextLv)
        {
            buildingTab.SetMaxLV();
        }
        else
        {
            buildingTab.SetLV(LV);
        }
    }
}
