/*
 * Fills one achievement row from its data and the user's status and progress, and opens the
 * achievement setting popup on click. An achievement whose status is Notified is shown in full
 * colour with a full bar and a clickable button. Any other achievement is drawn with the greyscale
 * material and can show partial progress. SetInUse later overlays the in-use outline and label on
 * completed rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using static DataManager;
using System;

public class AchievementNode : MonoBehaviour
{
    [SerializeField]
    private Image achievementImage;

    [SerializeField]
    private Image progessBar;

    [SerializeField]
    private Image outlineBackground;

    [SerializeField]
    private TextMeshProUGUI achiementNameText;

    [SerializeField]
    private TextMeshProUGUI achiementDescriptionText;

    [SerializeField]
    private TextMeshProUGUI achiementRewardText;

    [SerializeField]
    private TextMeshProUGUI progessBarText;

    [SerializeField]
    private Outline background;

    [SerializeField]
    private Material greyscale;

    [SerializeField]
    private UnityEngine.UI.Button nodeButton;

    public void SetAchievementNodeData(AchievementData data, int progess, Action action)
    {
        achievementImage.sprite = StickerManager.Instance.GetAchievementStickerSprite(data.ID);
        // The sprite is shown in colour only when the user's status for this ID is Notified; any
        // other status or a missing entry gets the greyscale material.
        achievementImage.material = Singleton<UserManager>.Instance.UserData.Achievements.ContainsKey(data.ID)
                                    && Singleton<UserManager>.Instance.UserData.Achievements[data.ID].Equals(AchievementStatus.Notified)
                                    ? null : greyscale;
        achiementNameText.text = Singleton<LocalizationManager>.Instance.GetText(data.Name);
        achiementDescriptionText.text = Singleton<LocalizationManager>.Instance.GetText(data.Description);
        achiementRewardText.text = data.Reward.ToString();
        // Progress text shows only for tracked achievements with 0 <= progress < Target, so a
        // finished or untracked one shows no count.
        progessBarText.gameObject.SetActive(progess >= 0 && progess < data.Target && data.Track);

        if (progessBarText.gameObject.activeSelf)
        {
            progessBar.fillAmount = (float)progess / (float)data.Target;

            if (data.Type == AchievementType.Tycoon)
            {
                // Both sides are multiplied as long values, so large counts cannot overflow int;
                // progress 5 of 20 reads "5000/20000".
                progessBarText.text = $"{(progess * 1000L)}/{(data.Target * 1000L)}";
            }
            else if (data.Type == AchievementType.Architect)
            {
                progessBarText.text = $"{progess}/1";
            }
            else
            {
                progessBarText.text = $"{progess}/{data.Target}";
            }
        }
        progessBar.gameObject.SetActive(data.Track);

        // Overrides the partial fill set above: a Notified achievement always shows a full,
        // visible bar whatever its progress.
        if (Singleton<UserManager>.Instance.UserData.Achievements.ContainsKey(data.ID) && 
            Singleton<UserManager>.Instance.UserData.Achievements[data.ID].Equals(AchievementStatus.Notified))
        {
            achievementImage.material = null;
            progessBar.gameObject.SetActive(true);
            progessBar.fillAmount = 1;
        }

        // The in-use outline is cleared here; UpdateAchievementList sets it again for completed
        // nodes through SetInUse.
        outlineBackground.gameObject.SetActive(false);
        background.enabled = false;

        nodeButton.interactable = Singleton<UserManager>.Instance.UserData.Achievements.ContainsKey(data.ID) &&
                                  Singleton<UserManager>.Instance.UserData.Achievements[data.ID].Equals(AchievementStatus.Notified);
        // Nodes are reused across populations, so old listeners are removed first, or one click
        // would open a popup per earlier binding.
        nodeButton.onClick.RemoveAllListeners();
        nodeButton.onClick.AddListener(() =>
        {
            var popup = (AchievementSettingPopup)UIManager.inst.SpawnPopup("AchievementSettingPopup");
            // The callback passed in, which is UpdateAchievementList from the list, lets the popup
            // refresh the in-use marks after a change.
            popup.SetPopupData(data, action);
        });
    }

    public void SetInUse(bool set)
    {
        outlineBackground.gameObject.SetActive(set);
        background.enabled = set;
        outlineBackground.sprite = achievementImage.sprite;
        // Passing false also hides the progress text, even if SetAchievementNodeData had shown it.
        progessBarText.gameObject.SetActive(set);
        progessBarText.text = "In Use";
    }
}
