/*
 * Converts between specialty display strings, the SPEC enum and specialty Guids, and swaps sprites
 * on Images. Strings and SPEC values are linked by a fixed dictionary, and Guid conversions go
 * through DataManager's lookups by name or ID, with the dictionary key used as the name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public static class UIHelper
{
    #region Quality Stars

    static readonly Dictionary<string, SPEC> specialtyToSPECLookup = new Dictionary<string, SPEC>() {
		{ "Catcher", SPEC.CATCHER },
		{ "Fast Bowler", SPEC.FAST_BOWLER },
		{ "Power Batsman", SPEC.POWER_BATSMAN },
		{ "Precision Batsman", SPEC.PRECISION_BATSMAN },
		{ "Spin Bowler", SPEC.SPIN_BOWLER },
		{ "Wicket Keeper", SPEC.WICKETKEEPER },
    };

    #endregion

    public static void SwitchImage(Image imageSource, Sprite targetImage)
    {
        imageSource.sprite = targetImage;
    }

	/// <summary>
	/// A null or empty string returns NONE. For an unknown string, TryGetValue sets spec to
	/// default(SPEC), which equals NONE only if NONE is the enum's zero value.
	/// </summary>
	public static SPEC GetSPECFromSpecialtyString(string specialtyStr)
	{
		SPEC spec = SPEC.NONE;
		if (String.IsNullOrEmpty(specialtyStr))
		{
			return spec;
		}
		bool foundInDic = specialtyToSPECLookup.TryGetValue(specialtyStr, out spec);
		return spec;
	}

	public static Guid GetSpeciltyGuidFromSPEC(SPEC spec)
	{
		string specialtyStr = GetSpeciltyFromSPEC(spec);
		return GetSpeciltyGuidFromString(specialtyStr);
	}

	/// <summary>
	/// Finds the string by a linear scan of the dictionary values. When nothing matches it returns
	/// null, and GetSpeciltyGuidFromSPEC passes that null on as the name to look up.
	/// </summary>
	public static string GetSpeciltyFromSPEC(SPEC spec)
	{
		string specialtyStr = null;
		if (spec == SPEC.NONE)
		{
			return null;
		}
		foreach (KeyValuePair<string, SPEC> kvPair in specialtyToSPECLookup)
		{
			if (spec == kvPair.Value)
			{
				specialtyStr = kvPair.Key;
			}
		}
		return specialtyStr;
	}

	public static Guid GetSpeciltyGuidFromString(string specialtyStr)
	{
		SpecialityData specialtyData = Singleton<DataManager>.Instance.GetSpecialityByName(specialtyStr);
		return specialtyData.ID;
	}

	public static SPEC GetSPECFromSoecialtyGuid(Guid guid)
	{
		SpecialityData specialtyData = Singleton<DataManager>.Instance.GetSpecialityByID(guid);
		return GetSPECFromSpecialtyString(specialtyData.Name);
	}
}
