/*
 * A singleton facade over NationUtil.Instance that answers the game's country lookups.
 * NationUtil.Init() must run first, because every method here reads Instance, which stays null
 * until then. GetCountryOptions builds the dropdown entries by combining the country list, the ISO
 * lookup and FlagManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class NationalitiesManager:Singleton<NationalitiesManager>
{
    public NationalitiesManager()
    {
    }

    public void GetCurrentCountry(System.Action<UserGuestData> callback)
    {
        UserGuestData currentCountry = NationUtil.Instance.GetCurrentCountry();
        // The callback runs synchronously, before GetCurrentCountry returns.
        callback(currentCountry);
    }


	public string FindISOCode(string country)
	{
        return NationUtil.Instance.FindISOCode(country);
	}

	public string FindNation(string ISOCode)
	{
		return NationUtil.Instance.FindNation(ISOCode);
	}

    /// <summary>
    /// Only country name
    /// </summary>
    /// <returns></returns>
    public List<string> GetCountryList()
    {
        return NationUtil.Instance.CountryList;
    }

    /// <summary>
    /// Display with flag
    /// </summary>
    /// <returns></returns>
    public List<Dropdown.OptionData> GetCountryOptions()
    {
        List<Dropdown.OptionData> ret = new List<Dropdown.OptionData>();
        foreach(var countryName in GetCountryList())
        {
            // FindISOCode is called with its default here, so the flag key comes from column 2 of
            // the nation grid; a name missing from that grid gives an empty code.
            ret.Add(new Dropdown.OptionData() { image = FlagManager.GetFlag(FindISOCode(countryName)), text = countryName });
        }

        return ret;
    }
}
