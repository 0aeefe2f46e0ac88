/*
 * Holds serializable per-level settings for a club's home-ground facilities and looks up the entry
 * for a given facility type and level. Each facility type with data has its own list of level
 * entries, and every entry shares the base fields of FacilityModel. Training centre, youth and
 * administration office have model classes but no list, so every lookup for them fails.
 * TryGetFacilityConfig sends each type to its list through one shared scan. GetFacilityConfig does
 * the same job with List.Find.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HomeGroundConfig
{
	[Serializable]
	public class FacilityModel
	{
		public int Level;

		public int NextLevel;

		public string Name;

		public string Description;

		public decimal NextUpgradeCost;

		public int DayToUpgrade;

		public int UnlockLevel;
	}

	[Serializable]
	public class StadiumModel : FacilityModel
	{
		public double Seat;
	}

	[Serializable]
	public class FieldModel : FacilityModel
	{
		public float HomeInjuryChanceReduction;

		public float AwayInjuryChanceReduction;
	}

	[Serializable]
	public class BroadcastingModel : FacilityModel
	{
		public float AdditionNumberOfFans;
	}

	[Serializable]
	public class TrainingCentreModel : FacilityModel
	{
		public float TrainingModifier;
	}

	[Serializable]
	public class ClubUtilitiesModel : FacilityModel
	{
		public double ExtraCashPerFans;
	}

	[Serializable]
	public class HealthCareModel : FacilityModel
	{
		public int HealthPackGenerationRate;

		public int CycleDate;
	}

	[Serializable]
	public class TherapyModel : FacilityModel
	{
		public int RestPackGenerationRate;

		public int CycleDate;
	}

	[Serializable]
	public class YouthModel : FacilityModel
	{
		public int PlayerGenerationRate;

		public int CycleDate;
	}

	[Serializable]
	public class ParkingLotModel : FacilityModel
	{
		public double Car;
	}

	[Serializable]
	public class AdministrationOfficeModel : FacilityModel
	{
		public float ContractFeeDiscount;
	}

	public int TokenForRushUpgrade;

	/// <summary>
	/// Each entry describes one level of the facility. Lookups match on the Level field, not on
	/// list position, so list order matters only when levels repeat or no level is given.
	/// </summary>
	public List<BroadcastingModel> BroadcastingFacility = new List<BroadcastingModel>();

	public List<ClubUtilitiesModel> ClubUtilitiesFacility = new List<ClubUtilitiesModel>();

	public List<FieldModel> FieldFacility = new List<FieldModel>();

	public List<HealthCareModel> HealthCareFacility = new List<HealthCareModel>();

	public List<ParkingLotModel> ParkingLotFacility = new List<ParkingLotModel>();

	public List<StadiumModel> StadiumFacility = new List<StadiumModel>();

	public List<TherapyModel> TherapyFacility = new List<TherapyModel>();

	/// <summary>
	/// Returns true for exactly the three types that have no list here. For these types
	/// GetFacilityConfig returns null and TryGetFacilityConfig returns false.
	/// </summary>
	public static bool IsFacilityDisabled(FacilityType facility)
	{
		return facility == FacilityType.AdministrationOffice || facility == FacilityType.Youth || facility == FacilityType.TrainingCentre;
	}

	[Obsolete("When possible, use TryFindFacilityModelLevel() instead.")]
	public FacilityModel GetFacilityConfig(FacilityType facility, int level)
	{
		switch (facility)
		{
		case FacilityType.Stadium:
			return StadiumFacility.Find((StadiumModel model) => model.Level == level);
		case FacilityType.Field:
			return FieldFacility.Find((FieldModel model) => model.Level == level);
		case FacilityType.Broadcasting:
			return BroadcastingFacility.Find((BroadcastingModel model) => model.Level == level);
		case FacilityType.TrainingCentre:
			return null;
		case FacilityType.ClubUtilities:
			return ClubUtilitiesFacility.Find((ClubUtilitiesModel model) => model.Level == level);
		case FacilityType.HealthCare:
			return HealthCareFacility.Find((HealthCareModel model) => model.Level == level);
		case FacilityType.Therapy:
			return TherapyFacility.Find((TherapyModel model) => model.Level == level);
		case FacilityType.Youth:
			return null;
		case FacilityType.ParkingLot:
			return ParkingLotFacility.Find((ParkingLotModel model) => model.Level == level);
		case FacilityType.AdministrationOffice:
			return null;
		default:
			return null;
		}
	}

	/// <summary>
	/// Takes a non-generic IList so that any of the typed lists can be passed in. Entries are
	/// scanned in list order, and the first match wins when levels repeat. A null level matches any
	/// entry. For example, with levels 1, 2 and 3, level 3 returns the third entry and null returns
	/// the first. An empty list returns false with a null model.
	/// </summary>
	private bool TryFindFacilityModelLevel(IList list, int? level, out FacilityModel facilityModel)
	{
		for (int i = 0; i < list.Count; i++)
		{
			FacilityModel candidate = list[i] as FacilityModel;
			if (!level.HasValue || candidate.Level == level.Value)
			{
				facilityModel = candidate;
				return true;
			}
		}
		facilityModel = null;
		return false;
	}

	public bool TryGetFacilityConfig(FacilityType facility, int? level, out FacilityModel facilityModel)
	{
		// The out parameter must be set before the branches that return without calling the
		// helper.
		facilityModel = null;
		switch (facility)
		{
		case FacilityType.Stadium:
			return TryFindFacilityModelLevel(StadiumFacility, level, out facilityModel);
		case FacilityType.Field:
			return TryFindFacilityModelLevel(FieldFacility, level, out facilityModel);
		case FacilityType.Broadcasting:
			return TryFindFacilityModelLevel(BroadcastingFacility, level, out facilityModel);
		case FacilityType.TrainingCentre:
			// Logs a warning instead of throwing, so the caller only sees false and a null model.
			Debug.LogWarning("HomeGroundManager: currently there is no config for FacilityType.TrainingCentre");
			return false;
		case FacilityType.ClubUtilities:
			return TryFindFacilityModelLevel(ClubUtilitiesFacility, level, out facilityModel);
		case FacilityType.HealthCare:
			return TryFindFacilityModelLevel(HealthCareFacility, level, out facilityModel);
		case FacilityType.Therapy:
			return TryFindFacilityModelLevel(TherapyFacility, level, out facilityModel);
		case FacilityType.Youth:
			Debug.LogWarning("HomeGroundManager: currently there is no config for FacilityType.Youth");
			return false;
		case FacilityType.ParkingLot:
			return TryFindFacilityModelLevel(ParkingLotFacility, level, out facilityModel);
		case FacilityType.AdministrationOffice:
			Debug.LogWarning("HomeGroundManager: currently there is no config for FacilityType.AdministrationOffice");
			return false;
		default:
			// Reached by any FacilityType value not handled above.
			Debug.LogWarning("HomeGroundManager: unsupported FacilityType: " + facility + ". Unable to TryGetFacilityConfig()");
			return false;
		}
	}
}
