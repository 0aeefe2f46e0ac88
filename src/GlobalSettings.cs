/*
 * Settings asset loaded lazily from Resources. It supplies fonts per language, league colours and
 * club badges. GetFont fills a static language-to-font map from the serialized list on first use,
 * then drops the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalSettings : MonoBehaviour {

    [SerializeField]
    private List<FontData> FontList;

    [System.Serializable]
    public class FontData {
        public string LangID;
        public Font Font;
    }

    private static GlobalSettings instance;

    private static readonly Dictionary<string, Font> FontMapping = new Dictionary<string, Font>();

    public Font GetFont(string langID) {
        // Built only while the static map is empty. After the first build FontList is null, so the
        // map must stay filled. A repeated LangID makes Add throw.
        if (FontMapping.Count == 0) {
            foreach (var item in FontList) {
                FontMapping.Add(item.LangID, item.Font);
            }
            FontList.Clear();
            FontList = null;
        }
        return FontMapping.ContainsKey(langID) ? FontMapping[langID] : null;
    }

    public static GlobalSettings Instance {
        get {
            if (!instance) {
                // Loads the prefab on first access, and again whenever Unity reports the stored
                // object as destroyed.
                instance = Resources.Load<GlobalSettings>("Prefabs/GlobalSettings");
            }
            return instance;
        }
    }

    public List<Color> LeagueColorList;

    public List<Sprite> ClubBadgeList;

}
