/*
 * A reward card that shows a sponsor's logo and name together with a reward icon and amount.
 * SetData fills the reward, SetSponsorData fills the sponsor, and SetCardInfo copies both from
 * another card. ClaimReward passes the stored name and amount to TrainingManager, and
 * ClaimingReward blocks a second claim until the callback returns. Show, hide and the move
 * animation act on container, while ShowRay uses the Animator fetched in OnEnable.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SponsorCardNode : MonoBehaviour {
    [SerializeField]
    private Image sponsorLogo;

    [SerializeField]
    private Image rewardIcon;

    [SerializeField]
    private Image rewardReflect;

    [SerializeField]
    private TextMeshProUGUI rewardAmountText;

    [SerializeField]
    private TextMeshProUGUI sponsorNameText;

    [SerializeField]
    private GameObject container;

    [SerializeField]
    private GameObject Ray;

    [SerializeField]
    private List<Sprite> RewardSpriteList;

    private string rewardName;

    private double rewardAmount;

    /// <summary>
    /// Fetched in OnEnable, so ShowRay works only after the object has been enabled at least once.
    /// </summary>
    private Animator Animator;

    public bool ClaimingReward { get; private set; }

    private void OnEnable()
    {
        Animator = GetComponent<Animator>();
    }

    public void SetData(TrainingManager.TrainingReward training) {

        rewardName = training.Reward;
        rewardAmount = training.Amount;
        // Cash amounts are cast to decimal and formatted with FormatNumberToMillions. Every other
        // reward prints the raw double.
        rewardAmountText.text = (rewardName=="Cash") ? (((decimal)rewardAmount).FormatNumberToMillions(false)) : rewardAmount.ToString();
        Sprite reward = null;

        // RewardSpriteList must be ordered Cash, HealthPack, MoralePack, RestPack, Token. Any
        // other name leaves both icons with a null sprite.
        switch (rewardName) {
            case "Cash":
                reward = RewardSpriteList[0];
                break;
            case "HealthPack":
                reward = RewardSpriteList[1];
                break;
            case "MoralePack":
                reward = RewardSpriteList[2];
                break;
            case "RestPack":
                reward = RewardSpriteList[3];
                break;
            case "Token":
                reward = RewardSpriteList[4];
                break;
        }

        rewardIcon.sprite = reward;
        rewardReflect.sprite = reward;

        // Each new SetData clears the claim flag, so a reused card can be claimed again.
        ClaimingReward = false;
    }

    public void SetSponsorData(Sprite logo, string name) {
        sponsorLogo.sprite = logo;
        sponsorNameText.text = name;
    }

    public void SetHide() {
        container.SetActive(false);
    }

    public void SetShow()
    {
        container.SetActive(true);
    }

    /// <summary>
    /// Copies the reward fields and the shown texts and sprites; ClaimingReward is not copied.
    /// </summary>
    public void SetCardInfo(SponsorCardNode card) {
        rewardName = card.rewardName;
        rewardAmount = card.rewardAmount;
        rewardAmountText.text = card.rewardAmountText.text;

        rewardIcon.sprite = card.rewardIcon.sprite;
        rewardReflect.sprite = card.rewardReflect.sprite;

        sponsorNameText.text = card.sponsorNameText.text;
        sponsorLogo.sprite = card.sponsorLogo.sprite;
    }

    public void ShowRay()
    {
        Animator.SetTrigger("Selected");
    }

    public void PlayAnimation()
    {
        // Moves container linearly to this object's own position.
        iTween.MoveTo(container, iTween.Hash("x", transform.position.x, "y", transform.position.y, "easeType", iTween.EaseType.linear));
    }

    public void ClaimReward()
    {
        if (ClaimingReward)
        {
            return;
        }

        ClaimingReward = true;
        // The flag is cleared in the callback whatever the result, so a claim can be attempted
        // again afterwards.
        Singleton<TrainingManager>.Instance.ClaimTraningRewards(rewardName, rewardAmount, result =>
        {
            ClaimingReward = false;
        }, false);
    }

    public string GetRewardName()
    {
        return rewardName;
    }

    public int GetRewardAmount()
    {
        // The cast drops the fraction, so 2.9 gives 2.
        return (int)rewardAmount;
    }
}
