/*
 * Pairs a speciality ID with the name that the sorting code ranks by.
 */
using Newtonsoft.Json.Linq;
using System;

[Serializable]
public class SpecialityData
{
    public Guid ID;
    public string Name;
}
