/*
 * Scene-wide registry of 2D building sprites keyed by building id or facility type plus level. It
 * is reached through the static Instance, which is set in Awake and cleared in OnDestroy. Each
 * lookup takes the first building matching the key, then the first level entry with exactly that
 * level number.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class GroundBuildingManager : MonoBehaviour
{
    [SerializeField] public List<BuildingList> building;
    public static GroundBuildingManager Instance;

    /// <summary>
    /// Static, so one value is shared across all instances; it starts at 5.
    /// </summary>
    [SerializeField] public static int BuildingCapLevel = 5;

    [System.Serializable]
    public class BuildingList
    {
        public string buildingId;
        public FacilityType facilityType;
        public List<BuildingLevelList> buildingLevel;
    }

    [System.Serializable]
    public class BuildingLevelList
    {
        public int level;
        public Sprite buildingIconSprite;
        public Sprite buildingSprite;
    }

    private void Awake()
    {
        // If several managers exist, the last one to awake wins; Instance is null before Awake and
        // after destruction.
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public Sprite GetGroundBuildingSprite(string id, int level)
    {
        // A missing id or level makes FirstOrDefault return null, and the next member access
        // throws NullReferenceException. Duplicate ids resolve to the first in list order.
        var _building = building.FirstOrDefault(b => b.buildingId == id);
        var _buildingLevel = _building.buildingLevel.FirstOrDefault(l => l.level == level);

        return _buildingLevel.buildingSprite;
    }

    public Sprite GetGroundBuildingSprite(FacilityType facilityType, int level)
    {
        // Same lookup keyed by facility type; the first building with that type is used.
        var _building = building.FirstOrDefault(b => b.facilityType == facilityType);
        var _buildingLevel = _building.buildingLevel.FirstOrDefault(l => l.level == level);

        return _buildingLevel.buildingSprite;
    }

    public Sprite GetGroundBuildingIconSprite(string id, int level)
    {
        // Same two-step lookup as the sprite version, returning the icon instead.
        var _building = building.FirstOrDefault(b => b.buildingId == id);
        var _buildingLevel = _building.buildingLevel.FirstOrDefault(l => l.level == level);

        return _buildingLevel.buildingIconSprite;
    }

    public Sprite GetGroundBuildingIconSprite(FacilityType facilityType, int level)
    {
        var _building = building.FirstOrDefault(b => b.facilityType == facilityType);
        var _buildingLevel = _building.buildingLevel.FirstOrDefault(l => l.level == level);

        return _buildingLevel.buildingIconSprite;
    }



}
