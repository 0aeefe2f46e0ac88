/*
 * Builds emblem sprite sets from Inspector-configured shape, pattern, symbol and unique-emblem
 * lists, and classifies emblem ids into shop item classes. GetEmblemImage returns a new dictionary
 * keyed by layer name. It is filled by shape id, then by pattern id within that shape, then by
 * symbol id and colour. Unique emblems instead yield a single "uniquePattern" entry. The static
 * inst is set in Awake.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProtoBuf;

public class EmblemManager : MonoBehaviour {

    private static EmblemManager _inst;

    [SerializeField]
    public List<EmblemShapeList> EmblemCustomList;

    [SerializeField]
    public List<EmblemSymbolList> Symbol;

    /// <summary>
    /// An emblem whose Symbol equals this id gets a null "symbol" layer.
    /// </summary>
    [SerializeField]
    private string NonSymbolId;

    [SerializeField]
    private List<EmblemUnique> EmblemUniqueList;

    [SerializeField]
    public List<Color> EmblemColorList;


    public static EmblemManager inst {
        get { 
            return _inst; 
        }
    }

    private void Awake() {
        _inst = this;
    }

	public static ShopItemClass GetTagByData(ClubEmblemData data) {
		return EmblemManager.GetTagByID (data.ID);
	}

	public static ShopItemClass GetTagByID(string id) {
		// Checks run in order. Ids longer than 10 characters are REGULAR whatever their prefix,
		// and "FREE" is tested before "F", so "FREE1" is FREE and "F1" is CLUBFAME. Any other id
		// gives NONE.
		if (id.Length > 10) return ShopItemClass.REGULAR;
		if (id.StartsWith("FREE")) return ShopItemClass.FREE;
		if (id.StartsWith("R")) return ShopItemClass.REGULAR;
		if (id.StartsWith("P")) return ShopItemClass.PREMIUM;
		if (id.StartsWith("F")) return ShopItemClass.CLUBFAME;
		return ShopItemClass.NONE;
	}

    public List<ClubEmblemData> AllUniqueEmblems {
        get { 
			// Returns the user's PremiumEmblems from UserManager, not EmblemUniqueList.
			return Singleton<UserManager>.Instance.PremiumEmblems; 
        }
    }

    public Dictionary<string, Sprite> GetEmblemImage(ClubEmblemData data) {
        Dictionary<string, Sprite> emblemImageList = new Dictionary<string, Sprite>();

        assignPatternToList(data, emblemImageList);

        return emblemImageList;
    }


    public Dictionary<string, Sprite> GetUniqueEmblemImage(ClubEmblemData data) {
        Dictionary<string, Sprite> emblemImageList = new Dictionary<string, Sprite>();

        // Matched by data.ID against EmblemUnique.Id.
        EmblemUnique uniqueEmblem = EmblemUniqueList.FirstOrDefault(emblem => emblem.Id == data.ID);

        emblemImageList.Add("uniquePattern", uniqueEmblem.UniquePattern);

        return emblemImageList;
    }

    private void assignPatternToList(ClubEmblemData emblemData, Dictionary<string, Sprite> emblemImage) {

        var shapeData = EmblemCustomList.FirstOrDefault(emblem => emblem.ShapeId == emblemData.Shape);

        // Pattern ids are looked up only in the chosen shape's list, so the same pattern id can
        // point to different sprites for different shapes.
        var patternData = shapeData.ShapePatternList.FirstOrDefault(s => s.PatternId == emblemData.Pattern);

        // The key is first written as null so the dictionary always holds "symbol", even when the
        // emblem has no symbol.
        emblemImage["symbol"] = null;
        if (emblemData.Symbol != NonSymbolId) {
            var symbolEntry = Symbol.FirstOrDefault(s => s.SymbolId == emblemData.Symbol);
            // The colour variant is chosen by matching SymbolColour against the PartId of the
            // symbol's entries.
            var symbolVariant = symbolEntry.SymbolColor.FirstOrDefault(s => s.PartId == emblemData.SymbolColour);
            emblemImage["symbol"] = symbolVariant.SymbolSprite;
        }

        // Add throws on a key that is already present. The dictionary from GetEmblemImage starts
        // empty and holds only "symbol" at this point, so these five keys are new.
        emblemImage.Add("highlight", shapeData.Shape.ShapeHighlight);
        emblemImage.Add("shadow", shapeData.Shape.ShapeShadow);
        emblemImage.Add("frame", shapeData.Shape.ShapeFrame);
        emblemImage.Add("primary", patternData.Pattern.PrimaryPattern);
        emblemImage.Add("secondary", patternData.Pattern.SecondaryPattern);

    }


    [System.Serializable]
    public class EmblemPatternList {
        public string PatternId;
        public EmblemPattern Pattern;
    }

    [System.Serializable]
    public class EmblemShapeList {
        public string ShapeId;
        public EmblemShape Shape;
        /// <summary>
        /// The patterns available for this shape, each with its own id.
        /// </summary>
        public List<EmblemPatternList> ShapePatternList;
    }

    [System.Serializable]
    public class SymbolList {
        public string PartId;
        public Sprite SymbolSprite;
    }

    [System.Serializable]
    public class EmblemSymbolList {
        public string SymbolId;
        public List<SymbolList> SymbolColor;
    }

    [System.Serializable]
    public class EmblemUnique {
        public string Id;
        public Sprite UniquePattern;
    }
}
