/*
 * Shows an unlocked achievement's sticker, localized name and token reward, and credits the reward
 * when the popup closes. SetPopupData fills the view and re-arms crediting. Deactivate adds the
 * tokens to goldCoin once, starts the menu counter update and launches the token fly effect.
 * Update keeps the top menu counters moving every frame while the popup is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class AchievementUnlockPopup : BasePopup
{

    [SerializeField] private Button toAchievementButton;
    [SerializeField] private Button facebookShareButton;
    [SerializeField] private Image achievementImage;
    [SerializeField] private TextMeshProUGUI achievementName;
    [SerializeField] private TextMeshProUGUI rewardTokenText;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI rewardTitle;
    /// <summary>
    /// Amount from the achievement data; added to goldCoin when the popup closes.
    /// </summary>
    int tokenRewardAmount = 0;
    /// <summary>
    /// Ensures one credit per SetPopupData, even if Deactivate is called again.
    /// </summary>
    bool closing = false;


    void Start()
    {
        toAchievementButton.onClick.AddListener(GoToAchievementPage);
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);

        LocalizationManager localizationInstance = Singleton<LocalizationManager>.Instance;
        titleText.text = localizationInstance.GetText(LocalizationKeys.Menu.achievement_unlocked);
        rewardTitle.text = localizationInstance.GetText(LocalizationKeys.Menu.new_gifts);
        var textButton = toAchievementButton.GetComponentInChildren<TextMeshProUGUI>();
        textButton.text = localizationInstance.GetText(LocalizationKeys.Menu.club_achievements_button);
    }

    public void SetPopupData(int id)
    {
        achievementImage.sprite = StickerManager.Instance.GetAchievementStickerSprite(id);
        var data = Singleton<DataManager>.Instance.Achievements.Find((ach) => { return ach.ID == id; });
        string achivementName = Singleton<LocalizationManager>.Instance.GetText(data.Name);
        string formatString = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.sticker_unlocked);
        achievementName.text = string.Format(formatString, achivementName);
        tokenRewardAmount = data.Reward;
        rewardTokenText.text = tokenRewardAmount.ToString();
        // Resetting here lets a reused popup instance pay out its next reward.
        closing = false;
    }

    public void GoToAchievementPage()
    {
        TopMenu.Instance.Menu.OpenPage("club", "achievement");
        UIManager.inst.DespawnPopup(gameObject.name);
    }

    public void OnFacebookShareButtonClicked()
    {
    }

    public override void Deactivate()
    {
        // The base call may log an error and return early when the popup is already inactive, but
        // this block still runs, so the closing flag is what prevents a second credit.
        base.Deactivate();
        
        if (!closing)
        {
            closing = true;
            TopMenu.Instance.StartUpdatingItemsAmount();
            Singleton<UserManager>.Instance.UserData.goldCoin += tokenRewardAmount;
            UIManager.inst.SetFlyObject(UIManager.IconType.Token,
                GetComponent<RectTransform>(),
                tokenRewardAmount,
                tokenRewardAmount >= 3 ? tokenRewardAmount : 3,
                false);
        }


    }

    void Update()
    {
        TopMenu.Instance.KeepUpdatingItemsAmount(1f);
    }


}
