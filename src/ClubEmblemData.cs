/*
 * Describes a club emblem as an array of part IDs indexed by EmblemPartType, plus price, ownership
 * and unlock data. The named part properties read and write that array and are JSON-ignored, so
 * only EmblemParts is serialized. The copy constructor clones the array so edits to a copy don't
 * reach the source. CustomEmblem groups the selectable CustomEmblemPart entries by part type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[Serializable]
public class ClubEmblemData {

    public string ID;
    public string[] EmblemParts;
    public int TokenPrice;
    public bool IsPremium;
    public int Owned;
    public int FameToUnlock;
    public string Name;

    public ClubEmblemData() {
        // Sizes the array to the number of EmblemPartType members so every part property has a
        // slot.
        EmblemParts = new string[Enum.GetValues(typeof(EmblemPartType)).Length];
    }

    public ClubEmblemData(ClubEmblemData data) {
        ID = data.ID;
        // The clone gives the copy its own array, so setting Shape or Pattern on the copy leaves
        // the source unchanged.
        EmblemParts = (string[])data.EmblemParts.Clone();
        TokenPrice = data.TokenPrice;
        IsPremium = data.IsPremium;
        Owned = data.Owned;
        Name = data.Name;
        FameToUnlock = data.FameToUnlock;
    }

    /// <summary>
    /// Returns true once the club's LastUnlockedFame is at least FameToUnlock. Example: fame 500
    /// and FameToUnlock 400 give true.
    /// </summary>
    public bool IsLocked => Singleton<UserManager>.Instance.ClubData.LastUnlockedFame >= FameToUnlock;

    [JsonIgnore]
    public string Pattern {
        // Each accessor casts the enum value to an array index, so the enum order must match the
        // order of EmblemParts in the data.
        get { return EmblemParts[(int)EmblemPartType.Pattern]; }
        set { EmblemParts[(int)EmblemPartType.Pattern] = value; }
    }

    [JsonIgnore]
    public string Shape {
        get { return EmblemParts[(int)EmblemPartType.Shape]; }
        set { EmblemParts[(int)EmblemPartType.Shape] = value; }
    }

    [JsonIgnore]
    public string Symbol {
        get { return EmblemParts[(int)EmblemPartType.Symbol]; }
        set { EmblemParts[(int)EmblemPartType.Symbol] = value; }
    }

    [JsonIgnore]
    public string SymbolColour {
        get { return EmblemParts[(int)EmblemPartType.SymbolColour]; }
        set { EmblemParts[(int)EmblemPartType.SymbolColour] = value; }
    }

    [JsonIgnore]
    public string PrimaryColor {
        get { return EmblemParts[(int)EmblemPartType.PrimaryColor]; }
        set { EmblemParts[(int)EmblemPartType.PrimaryColor] = value; }
    }

    [JsonIgnore]
    public string SecondaryColor {
        get { return EmblemParts[(int)EmblemPartType.SecondaryColor]; }
        set { EmblemParts[(int)EmblemPartType.SecondaryColor] = value; }
    }

    [JsonIgnore]
    public bool IsPreset => EmblemParts.Length <= 0;

    public void ConsturctId() {
        // A priced emblem gets an ID made from its concatenated part IDs, so identical parts give
        // identical IDs. A free emblem gets a new random GUID on every call.
        ID = TokenPrice > 0 ? string.Concat(EmblemParts) : System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Compares every stored field, including each part in order. Arrays of different length are
    /// unequal.
    /// </summary>
    public bool IsSimilarData(ClubEmblemData toCompare) {
        if (ID != toCompare.ID) return false;
        if (Name != toCompare.Name) return false;
        int length = toCompare.EmblemParts.Length;
        if (EmblemParts.Length != length) return false;
        for (int i = 0; i < length; i++) {
            if (EmblemParts[i] != toCompare.EmblemParts[i]) return false;
        }
        if (TokenPrice != toCompare.TokenPrice) return false;
        if (IsPremium != toCompare.IsPremium) return false;
        if (Owned != toCompare.Owned) return false;
        if (FameToUnlock != toCompare.FameToUnlock) return false;
        return true;
    }

}

/// <summary>
/// One selectable emblem part with its own price and flags for random picks and free customization.
/// </summary>
[Serializable]
public class CustomEmblemPart {

    public string ID;
    public EmblemPartType PartType;
    public int TokenPrice;
    public bool AvailableForRandom;
    public bool FreeCustomize;

    public CustomEmblemPart() {

    }
}

/// <summary>
/// Selectable parts grouped into one list per EmblemPartType.
/// </summary>
[Serializable]
public class CustomEmblem {

    public List<CustomEmblemPart> Shape;
    public List<CustomEmblemPart> Pattern;
    public List<CustomEmblemPart> Symbol;
    public List<CustomEmblemPart> SymbolColor;
    public List<CustomEmblemPart> PrimaryColor;
    public List<CustomEmblemPart> SecondaryColor;

    public CustomEmblem() {

    }

}
