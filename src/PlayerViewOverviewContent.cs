/*
 * Fills the overview with a player's weight, height and fame. The same values go into every entry
 * of both group lists, so duplicated layouts stay in sync.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewOverviewContent : MonoBehaviour
{
    [System.Serializable]
    public struct PlayerFameGroup
    {
        public TextMeshProUGUI fameText;
        public TextMeshProUGUI fameNameText;
        public TextMeshProUGUI fameValueText;
        public Image fameBar;
    }

    [System.Serializable]
    public struct PhysicalGroup
    {
        public Text weightText;
        public Text weightValueText;
        public Text heightText;
        public Text heightValueText;
    }

    [Header("PLAYER'S FAME Group")]
    [SerializeField] public List<PlayerFameGroup> playerFameGroups;

    [Header("Physical Group")]
    [SerializeField] public List<PhysicalGroup> physicalGroups;

    public void SetPlayerPhysicalValue(float weight, float height, int fame, int lowerFame, int upperFame, string fameName)
    {
        foreach (var group in physicalGroups)
        {
            group.weightText.text = Singleton<LocalizationManager>.Instance.GetText("weight") + ":";
            // N0 rounds to a whole number with group separators, so 72.6 becomes "73 kg".
            group.weightValueText.text = string.Format("{0:N0} kg", weight);
            group.heightText.text = Singleton<LocalizationManager>.Instance.GetText("height") + ":";
            group.heightValueText.text = string.Format("{0:N0} cm", height);
        }

        foreach (var group in playerFameGroups)
        {
            group.fameText.text = Singleton<LocalizationManager>.Instance.GetText("player_fame");
            group.fameNameText.text = Singleton<LocalizationManager>.Instance.GetText(fameName);
            // The text shows fame over the upper bound, while the bar shows progress from the
            // lower bound.
            group.fameValueText.text = string.Format("{0}/{1}", fame, upperFame);
            // Casting the numerator makes this a float division; integer division would drop every
            // value below the upper bound to 0. Example: fame 150 between 100 and 200 gives 50 /
            // 100 = 0.5.
            group.fameBar.fillAmount = (float)(fame - lowerFame) / (upperFame - lowerFame);
        }
    }
}
