using UnityEngine;
using Util;

/// <summary>
/// Country digi group data model.
/// </summary>
public class CountryDigiGroup
{
    /// <summary>
    /// Plain data holder: the strings start null and index starts at 0 until assigned.
    /// </summary>
    public string City;
    public string Country;
    public string Nation;
    public int index;

    /// <summary>
    /// Constructor
    /// </summary>
    public CountryDigiGroup()
    {

    }
}
