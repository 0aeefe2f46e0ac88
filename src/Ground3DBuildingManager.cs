/*
 * Scene-wide registry mapping each building, by id or facility type, to per-level entries holding
 * its 3D object and icon sprite. Awake publishes this component through the static Instance,
 * replacing any earlier one, and OnDestroy sets Instance to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ground3DBuildingManager : MonoBehaviour {

	public static Ground3DBuildingManager Instance;
	
	[SerializeField] public List<Building3DList> building;

	[SerializeField] public static int BuildingCapLevel = 5;

	void Awake()
	{
		Instance = this;
	}
	
	void OnDestroy()
	{
		Instance = null;
	}

	public Building3DList GetBuilding3DLevelList(FacilityType facilityType)
	{
		// Returns null when no entry has the type; with duplicates the first in the list wins.
		return building.FirstOrDefault(b=>b.facilityType == facilityType);
	}
	
	public GameObject GetGroundBuilding3D(string id, int level)
	{
		Building3DList bnd = building.FirstOrDefault(b=>b.buildingId == id);
		// An unknown id, type or level makes FirstOrDefault return null, and the next member
		// access throws a NullReferenceException.
		Building3DLevelList lvl = bnd.buildingLevel.FirstOrDefault(l => l.level == level);
		return lvl.building3D;
	}
	
	public GameObject GetGroundBuilding3D(FacilityType facilityType, int level)
	{
		Building3DList bnd = building.FirstOrDefault(b=>b.facilityType == facilityType);
		Building3DLevelList lvl = bnd.buildingLevel.FirstOrDefault(l => l.level == level);
		return lvl.building3D;
	}
	
	public Sprite GetGroundBuildingIconSprite(string id, int level)
	{
		Building3DList bnd = building.FirstOrDefault(b=>b.buildingId == id);
		Building3DLevelList lvl = bnd.buildingLevel.FirstOrDefault(l => l.level == level);
		return lvl.buildingIconSprite;
	}
	
	public Sprite GetGroundBuildingIconSprite(FacilityType facilityType, int level)
	{
		Building3DList bnd = building.FirstOrDefault(b=>b.facilityType == facilityType);
		Building3DLevelList lvl = bnd.buildingLevel.FirstOrDefault(l => l.level == level);
		return lvl.buildingIconSprite;
	}
	
	[Serializable]
	public class Building3DList
	{
		public string buildingId;
		public FacilityType facilityType;
		public List<Building3DLevelList> buildingLevel;

		/// <summary>
		/// Same per-level lookup, within a single building entry.
		/// </summary>
		public GameObject GetGroundBuilding3D(int level)
		{
			Building3DLevelList lvl = buildingLevel.FirstOrDefault(l => l.level == level);
			return lvl.building3D;
		}
	}
	
	[Serializable]
	public class Building3DLevelList
	{
		public int level;
		public int nextLevel;
		public Sprite buildingIconSprite;
		public GameObject building3D;
	}
}
