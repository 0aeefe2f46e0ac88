/*
 * Runs the daily reward claim sequence. ShowDailyReward colors the cards for days before today,
 * grays the rest, and fills each card from the config keyed by zero-based day. A coroutine then
 * fades in the earlier cards, highlights today's card and flies a reward icon from it to the
 * popup's center. It grants the reward through UserManager, updates achievements, closes the popup
 * and spawns flying icons. Finally it sets Home's done flag and shows the Facebook login popup.
 * rewardIndex and dailyRewardData are shared between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using UnityEngine.UI;
using TMPro;

public class DailyRewardPopup : BasePopup 
{
    [SerializeField] private List<DailyRewardNode> rewardList;
    [SerializeField] private List<Sprite> rewardSpriteList;

    [SerializeField] private Image rewardIcon;
    [SerializeField] private GameObject claimRewardPanel;
    [SerializeField] private GameObject reward;

    [SerializeField] private TextMeshProUGUI ribbonCenterText;

    private int rewardIndex;
    private Dictionary<int, DailyReward> dailyRewardData;
    private Vector3 rewardPosition;

    private void OnEnable()
    {
        claimRewardPanel.SetActive(false);
    }

    private void Start()
    {
        ribbonCenterText.text = Singleton<LocalizationManager>.Instance.GetText( LocalizationKeys.Reward.daily_reward_title);
    }

    public void ShowDailyReward(DailyRewardData data, JObject claimedResultJObject)
    {
        rewardIndex = data.rewardIndex;
        // Today's card position is captured here so the flying reward starts from that card.
        rewardPosition = rewardList[rewardIndex].transform.position;
        dailyRewardData = data.RewardConfig;

        int count = 0;
         
        foreach (DailyRewardNode node in rewardList)
        {
            // Earlier days are colored and today and later are gray. For example, rewardIndex 2
            // colors cards 0 and 1.
            if (count <= rewardIndex - 1)
                node.SetColor();
            else
                node.SetGrayScale();

            // Cards with no config entry keep whatever text they already had.
            if (dailyRewardData.ContainsKey(count))
                node.SetNodeData(dailyRewardData[count]);

            string text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Time.day);
            // The localized day text is formatted with count + 1, so card 0 reads as day 1.
            string day = string.Format(text, count + 1);
            node.SetDateText(day);

            count++;
        }
        StartCoroutine(playFadeInAnim(data, claimedResultJObject));
    }
    
    private IEnumerator playFadeInAnim(DailyRewardData data, JObject claimedResultJObject)
    {
        int count = 0; 
        foreach (DailyRewardNode node in rewardList)
        {
            // Only cards before today are faded in; with rewardIndex 0 none are.
            if (rewardIndex <= count)
                break;

            node.PlayFadeIn(); 
            yield return new WaitForSeconds(0.1f);
            count++; 
        } 

        // The big icon's sprite is picked by day index, not by reward type.
        rewardIcon.sprite = rewardSpriteList[rewardIndex]; 
        yield return new WaitForSeconds(0.5f); 
        int delay = rewardList[rewardIndex].PlayHightlight(); 
        yield return new WaitForSeconds(delay);

        // The reward starts on today's card at half scale, then tweens to this popup's position at
        // 1.5 scale over 0.5 s.
        reward.transform.position = rewardPosition;
        reward.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        reward.SetActive(true); 
        yield return new WaitForSeconds(0.5f);

        claimRewardPanel.GetComponent<Animator>().Play("DailyRewardClaim");
        claimRewardPanel.SetActive( true );
       
        iTween.MoveTo(reward, iTween.Hash(
                "position", transform.position,
                "easeType", iTween.EaseType.easeInSine,
                "time", 0.5f
            ));

        iTween.ScaleTo(reward, iTween.Hash(
                "scale", new Vector3(1.5f, 1.5f, 1),
                "easeType", iTween.EaseType.easeInSine,
                "time", 0.5f
            ));

        claimRewardPanel.GetComponent<Animator>().SetTrigger("ShowRay");

        SoundManager.Instance.Play("congrat");

        yield return new WaitForSeconds(2f); 
        // Indexing the dictionary throws KeyNotFoundException if today's key is missing from the
        // config.
        DailyReward rewardData = data.RewardConfig[rewardIndex];
        
        // Item-amount updating is started before the claim. It is finished directly only in
        // spawnFlyFloat's default branch, for reward names it does not recognize.
        TopMenu.Instance.StartUpdatingItemsAmount();
        Singleton<UserManager>.Instance.ClaimReward(rewardData.Reward, rewardData.Amount);
        AchievementManager.Instance.UpdateAchievements(claimedResultJObject);

        claimRewardPanel.SetActive(false);
        // The popup is deactivated before the fly effect spawns from its own RectTransform.
        this.Deactivate();

        spawnFlyFloat();

        Home.isDailyRewardProcessDone = true;
        FacebookHelper.ShowFacebookLoginPopup();
    } 

    private void spawnFlyFloat()
    {
        // The reward name must match exactly. The amount is cast to int for the fly effect, so 2.7
        // becomes 2.
        switch (dailyRewardData[rewardIndex].Reward)
        {
            case "Token":
                  UIManager.inst.SetFlyObject(UIManager.IconType.Token, GetComponent<RectTransform>(), (int)dailyRewardData[rewardIndex].Amount, 3);
                break;
            case "Cash":
                  UIManager.inst.SetFlyObject(UIManager.IconType.Money, GetComponent<RectTransform>(), (int)dailyRewardData[rewardIndex].Amount, 3);
                break;
            case "HealthPack":
                  UIManager.inst.SetFlyObject(UIManager.IconType.Health, GetComponent<RectTransform>(), (int)dailyRewardData[rewardIndex].Amount, 3);
                break;
            case "MoralePack":
                  UIManager.inst.SetFlyObject(UIManager.IconType.Morale, GetComponent<RectTransform>(), (int)dailyRewardData[rewardIndex].Amount, 3);
                break;
            case "RestPack":
                  UIManager.inst.SetFlyObject(UIManager.IconType.Rest, GetComponent<RectTransform>(), (int)dailyRewardData[rewardIndex].Amount, 3);
                break;
            default:
                TopMenu.Instance.FinishUpdatingItemsAmount();
                break;
        }
    }
    
    /// <summary>
    /// Switches today's card to its colored look.
    /// </summary>
    public void SetColor()
    {
        rewardList[rewardIndex].SetColor();
    }

}
