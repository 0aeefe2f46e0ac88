/*
 * Maps country ISO codes to flag sprites loaded from one Resources sprite sheet. The static map is
 * filled once, by Awake or by the first GetFlag call. Later calls only read the map. Unknown codes
 * log a warning and return the scene instance's default sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlagManager : MonoBehaviour {

    [SerializeField]
    private Sprite defaultFlag;

    public static FlagManager Instance;

    [SerializeField]
    private static string flagPath = "Sprites/CountryFlagSheet";

    private static readonly Dictionary<string, Sprite> FlagMapping = new Dictionary<string, Sprite>();

    [Serializable]
    public struct FlagData {
        public string ISOCode;
        public Sprite FlagImage;
    }

    /// <summary>
    /// Runs only while the map is empty. It keeps only sprites whose names are 2 or 3 characters
    /// long. Two sprites with the same name make Add throw.
    /// </summary>
    private static void LoadFlag() {
        if (FlagMapping.Count == 0) {
            Sprite[] flags = Resources.LoadAll<Sprite>(flagPath);
            foreach (var flag in flags) {
                if (flag.name.Length == 3 || flag.name.Length == 2) {
                    FlagMapping.Add(flag.name, flag);
                }
            }
        }
    }

    /// <summary>
    /// The fallback reads Instance.defaultFlag, so a missing code needs a FlagManager that has run
    /// Awake and not been destroyed.
    /// </summary>
    public static Sprite GetFlag(string ISOCode) {
        if (FlagMapping.Count == 0) {
            LoadFlag();
        }
        Sprite flag;
        if (!FlagMapping.TryGetValue(ISOCode, out flag)) {
            Debug.LogWarning(string.Format("FlagManager: flag for ISO code {0} not found.", ISOCode));
            return Instance.defaultFlag;
        }
        return flag;
    }

    private void Awake() {
        // Sets the static instance that GetFlag's fallback depends on.
        Instance = this;
        LoadFlag();
    }

    private void OnDestroy() {
        Instance = null;
    }

}
