/*
 * Describes a club jersey as an array of part IDs indexed by JerseyPartType. It also holds
 * separate team colours, a price, ownership and unlock data. The named part properties read and
 * write that array and are JSON-ignored, so only JerseyParts and the plain fields are serialized.
 * The copy constructor clones the array. CustomJersey groups the selectable CustomJerseyPart
 * entries by part type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class ClubJerseyData {

    public string ID;
    public string[] JerseyParts;
    public int TokenPrice;
    public string TeamPrimaryColor;
    public string TeamSecondaryColer;
    public bool IsPremium;
    public int Owned;
    public int FameToUnlock;
    public string Name;

    public ClubJerseyData() {
        // One slot for each JerseyPartType member, so every part accessor has an index.
        JerseyParts = new string[Enum.GetValues(typeof(JerseyPartType)).Length];
    }

    public ClubJerseyData(ClubJerseyData data) {
        ID = data.ID;
        // The clone keeps edits to the copy's parts out of the source jersey.
        JerseyParts = (string[])data.JerseyParts.Clone();
        TokenPrice = data.TokenPrice;
        TeamPrimaryColor = data.TeamPrimaryColor;
        TeamSecondaryColer = data.TeamSecondaryColer;
        IsPremium = data.IsPremium;
        Owned = data.Owned;
        Name = data.Name;
        FameToUnlock = data.FameToUnlock;
    }

    /// <summary>
    /// True once LastUnlockedFame reaches FameToUnlock. Example: 300 against 300 gives true.
    /// </summary>
    public bool IsLocked => Singleton<UserManager>.Instance.ClubData.LastUnlockedFame >= FameToUnlock;

    [JsonIgnore]
    public string Pattern {
        // Casts the enum value to an index, so the JerseyPartType order must match the serialized
        // part order.
        get { return JerseyParts[(int)JerseyPartType.Pattern]; }
        set { JerseyParts[(int)JerseyPartType.Pattern] = value; }
    }

    [JsonIgnore]
    public string Shape {
        get { return JerseyParts[(int)JerseyPartType.Shape]; }
        set { JerseyParts[(int)JerseyPartType.Shape] = value; }
    }

    [JsonIgnore]
    public string PrimaryColor {
        get { return JerseyParts[(int)JerseyPartType.PrimaryColor]; }
        set { JerseyParts[(int)JerseyPartType.PrimaryColor] = value; }
    }

    [JsonIgnore]
    public string SecondaryColor {
        get { return JerseyParts[(int)JerseyPartType.SecondaryColor]; }
        set { JerseyParts[(int)JerseyPartType.SecondaryColor] = value; }
    }

    [JsonIgnore]
    public bool IsPreset => JerseyParts.Length <= 0;

    public string GetTeamPrimaryColor() {
        return TeamPrimaryColor;
    }

    public string GetTeamSecondaryColer() {
        return TeamSecondaryColer;
    }

    public void ConsturctId() {
        // Only JerseyParts feed the ID, so two jerseys that differ just in team colours get the
        // same priced ID. Free jerseys get a new GUID on each call.
        ID = TokenPrice > 0 ? string.Concat(JerseyParts) : System.Guid.NewGuid().ToString();
    }

}

/// <summary>
/// One selectable jersey part with its price and flags for random picks and free customization.
/// </summary>
[Serializable]
public class CustomJerseyPart {

    public string ID;
    public JerseyPartType PartType;
    public int TokenPrice;
    public bool AvailableForRandom;
    public bool FreeCustomize;

    public CustomJerseyPart() {

    }

}

/// <summary>
/// Selectable jersey parts grouped into one list per JerseyPartType.
/// </summary>
[Serializable]
public class CustomJersey {

    public List<CustomJerseyPart> Shape;
    public List<CustomJerseyPart> Pattern;
    public List<CustomJerseyPart> PrimaryColor;
    public List<CustomJerseyPart> SecondaryColor;

    public CustomJersey() {

    }

}
