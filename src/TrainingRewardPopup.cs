/*
 * Runs a training reward popup. A set of reward cards is fetched, given random sponsors and
 * animated in one at a time. The player picks one, and it is enlarged and then claimed. OnEnable
 * clears the claiming flag and starts PlayCardAnimationSequence. That coroutine waits on the
 * TrainingManager callback, then fills each card with a sponsor and a reward. SetToggleState runs
 * once per enable and hands each toggled-on card to selectReward. selectReward clones that card
 * into SelectedCard for PlaySelectAnimation. After the card's claim finishes, that coroutine
 * credits the user, updates the main content and notifications, flies icons and deactivates the
 * popup. OnDisable destroys SelectedCard.
 */
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

public class TrainingRewardPopup : BasePopup
{
    [SerializeField] private List<SponsorCardNode> cardList;
    [SerializeField] private SponsorCardNode cardTemplate;
    [SerializeField] private GameObject BlackPanel;
    [SerializeField] private float delay;
    /// <summary>
    /// Set to null at the start of PlayCardAnimationSequence and filled by the TrainingManager
    /// callback. The coroutine waits on this null check.
    /// </summary>
    private List<TrainingManager.TrainingReward> RewardList = new List<TrainingManager.TrainingReward>();
    /// <summary>
    /// Enlarged copy of the chosen card, shown over the popup. It is destroyed in OnDisable.
    /// </summary>
    private GameObject SelectedCard;
    /// <summary>
    /// Cleared on each enable and set by the first SetToggleState call, which makes later calls
    /// return early.
    /// </summary>
    bool claiming;
    public TrainingMainContent mainContent;

    private void OnEnable()
    {
        claiming = false;
        StartCoroutine(PlayCardAnimationSequence());
    }

    private void OnDisable()
    {
        Destroy(SelectedCard);
    }

    public void SetMainContent(TrainingMainContent content){
        mainContent = content;
    }
    /// <summary>
    /// The parameter hides the RewardList field, which this method leaves unchanged. After filling
    /// the cards, it starts PlayCardAnimationSequence, which fetches a list from TrainingManager
    /// and sets each card's data again.
    /// </summary>
    public void GetRewardList(List<TrainingManager.TrainingReward> RewardList){

        for(int i = 0; i < RewardList.Count; i++){
            cardList[i].SetData(RewardList[i]);
        }
        StartCoroutine(PlayCardAnimationSequence());
    }

    public void selectReward(SponsorCardNode card){
        card.ClaimReward();
        Vector3 mainPosition = card.transform.position;
       
        // The copy is parented to this popup and placed at the picked card's position, so the
        // animation starts from where the player tapped.
        SelectedCard = Instantiate(cardTemplate.gameObject, transform);
        SelectedCard.transform.position = mainPosition;
        SelectedCard.GetComponent<SponsorCardNode>().SetCardInfo(card);
       
        StartCoroutine(PlaySelectAnimation());
    }

    public void MoveRewardTo(string Reward){
        // Moves the selected card to the world point at the top center of the main camera's
        // viewport and shrinks it to zero.
        iTween.MoveTo(SelectedCard, iTween.Hash(
            "position", Camera.main.ViewportToWorldPoint(new Vector2(0.5f,1f)),
            "easeType", iTween.EaseType.easeInSine
        ));
        iTween.ScaleTo(SelectedCard, iTween.Hash(
            "scale", new Vector3(0,0,1),
            "easeType", iTween.EaseType.easeInSine
        ));
    }

    private IEnumerator PlaySelectAnimation(){
        AnimController.SetTrigger("SelectFadeIn");
        // Moves the copy to the popup's center and scales it to 1.5 while the SelectFadeIn trigger
        // plays.
        iTween.MoveTo(SelectedCard, iTween.Hash(
            "position", transform.position,
            "easeType", iTween.EaseType.easeInSine
        ));
        iTween.ScaleTo(SelectedCard, iTween.Hash(
            "scale", new Vector3(1.5f,1.5f,1),
            "easeType", iTween.EaseType.easeInSine
        ));
        SponsorCardNode rewardCard = SelectedCard.GetComponent<SponsorCardNode>();
        yield return new WaitForSeconds(delay);
        rewardCard.ShowRay();
        SoundManager.Instance.Play("congrat");
        yield return new WaitForSeconds(3f);
        // Waits at least delay plus 3 seconds, then until the card's claim is finished, before the
        // reward is credited.
        yield return new WaitWhile(() => rewardCard.ClaimingReward);

        // Starts the top menu counter update that spawnFlyFloat's animations feed. For unknown
        // reward names, spawnFlyFloat calls FinishUpdatingItemsAmount directly instead.
        TopMenu.Instance.StartUpdatingItemsAmount();
        var RewardName = rewardCard.GetRewardName();
        var RewardAmount = rewardCard.GetRewardAmount();
        UserManager.Instance.ClaimReward(RewardName, RewardAmount);
        mainContent.UpdateTrainingRewardState();
        spawnFlyFloat();
        TopMenu.Instance.Menu.UpdateNotifications(new System.TimeSpan(0, 0, 0));

        Deactivate();
    }

    private void spawnFlyFloat(){
        SponsorCardNode selectCard = SelectedCard.GetComponent<SponsorCardNode>();
        
        // Maps the reward name to a fly icon type and flies three icons from the selected card.
        // Names other than the five listed get no animation.
        switch(selectCard.GetRewardName()){
            case "Token":
                UIManager.inst.SetFlyObject(
                    UIManager.IconType.Token,
                    SelectedCard.GetComponent<RectTransform>(),
                    selectCard.GetRewardAmount(),
                    3,
                    false
                );
            break;
            case "Cash":
                UIManager.inst.SetFlyObject(
                    UIManager.IconType.Money,
                    SelectedCard.GetComponent<RectTransform>(),
                    selectCard.GetRewardAmount(),
                    3,
                    false
                );
            break;
            case "HealthPack":
                UIManager.inst.SetFlyObject(
                    UIManager.IconType.Health,
                    SelectedCard.GetComponent<RectTransform>(),
                    selectCard.GetRewardAmount(),
                    3,
                    false
                );
            break;
            case "MoralePack":
                UIManager.inst.SetFlyObject(
                    UIManager.IconType.Morale,
                    SelectedCard.GetComponent<RectTransform>(),
                    selectCard.GetRewardAmount(),
                    3,
                    false
                );
            break;
            case "RestPack":
                UIManager.inst.SetFlyObject(
                    UIManager.IconType.Rest,
                    SelectedCard.GetComponent<RectTransform>(),
                    selectCard.GetRewardAmount(),
                    3,
                    false
                );
            break;
            default:
                TopMenu.Instance.FinishUpdatingItemsAmount();
            break;
        }
    }

    public void SetToggleState(){
        if (claiming) {
            return;
        }
        claiming = true;
        // Each card whose toggle is on is hidden and passed to selectReward. All others are made
        // non-interactable so no second choice can be made.
        foreach(SponsorCardNode card in cardList){
            if(card.GetComponent<Toggle>().isOn){
                card.SetHide();
                selectReward(card);
            }
            else{
                card.GetComponent<Toggle>().interactable = false;
            }
        }
    }

    IEnumerator PlayCardAnimationSequence(){
        RewardList = null;

        LoaderPopup.Show();

        TrainingManager.Instance.GetTrainingRewards(delegate (List<TrainingManager.TrainingReward> rewardList) {
            RewardList = rewardList;
            LoaderPopup.Hide();
        });

        // Resumes only after the TrainingManager callback has assigned a list.
        yield return new WaitWhile(() => RewardList == null);

        int rewardIndex = 0;
        int[] randomSponsers;
        // The check compares reward types only, not amounts. When two rewards share a type,
        // SponsorManager.UniqueRandomSponser supplies the indices; otherwise RandomSponser does.
        // Both produce one index per card.
        if(CheckDuplicateReward(RewardList,false)){
            randomSponsers = SponsorManager.UniqueRandomSponser(SponsorManager.Instance.GetNumberOfSponsers(), cardList.Count);
            print("DuplicateReward");
        }
        else{
            randomSponsers = SponsorManager.RandomSponser(SponsorManager.Instance.GetNumberOfSponsers(), cardList.Count);
            print("UniqueReward");
        }

        // RewardList and randomSponsers need at least cardList.Count entries. Each card is shown,
        // then its animation starts after delay seconds, so cards appear one at a time.
        foreach(SponsorCardNode card in cardList){
            card.SetSponsorData(SponsorManager.Instance.GetSponsor(randomSponsers[rewardIndex]).sponsorLogo, SponsorManager.Instance.GetSponsor(randomSponsers[rewardIndex]).name);
            card.SetData(RewardList[rewardIndex]);
            rewardIndex++;
            card.SetShow();
            yield return new WaitForSeconds(delay);
            card.PlayAnimation();
        }
    }
    /// <summary>
    /// Returns true when any two entries share a Reward. If CheckEqualAmount is set, their Amount
    /// must also match. For example, Token 5, Cash 100, Token 10 returns true without the amount
    /// check and false with it. Lists with fewer than two entries return false.
    /// </summary>
    public bool CheckDuplicateReward(List<TrainingManager.TrainingReward> RewardList, bool CheckEqualAmount){
        if(RewardList.Count >= 3){
            for(int i = 0; i < RewardList.Count-1; i++){
                for(int j = i+1; j < RewardList.Count; j++){
                    if(CheckEqualAmount){
                        if(RewardList[i].Amount == RewardList[j].Amount){
                            if(RewardList[i].Reward == RewardList[j].Reward){
                                return true;
                            }
                        }
                    }else{
                        if(RewardList[i].Reward == RewardList[j].Reward){
                            return true;
                        }
                    }
                }
            }
        }
        else if (RewardList.Count == 2){
            if(CheckEqualAmount){
                if(RewardList[0].Amount == RewardList[1].Amount){
                    if(RewardList[0].Reward == RewardList[1].Reward){
                        return true;
                    }
                }
                else return false;
            }
            else{
                if(RewardList[0].Reward == RewardList[1].Reward){
                    return true;
                }
                else return false;
            }
        }
        else{
            return false;
        }
        return false;
    }
}
