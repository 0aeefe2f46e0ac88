/*
 * Shows training bonus percentages as text and animated fill bars, and hooks the top menu's back
 * and tutorial buttons while it is enabled. On enable, a coroutine waits for TrainingManager to be
 * idle and requests bonuses. It then waits again and copies each bonus value and XP percent into
 * parallel lists. SetPercentData writes the text and starts an iTween value tween from 0 to 1,
 * whose update and complete methods fill the bars. On disable, callbacks are unregistered and
 * toggles, bars, texts and node contents are reset.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrainingBonusesContent : MonoBehaviour
{
    [SerializeField] private List<TextMeshProUGUI> percentTextList;
    [SerializeField] private List<Image> percentBarList;
    [SerializeField] private RectTransform mainPage;
    [SerializeField] private RectTransform bonusesTutorial;
    [SerializeField] private List<BonusContentSwitch> percentNodeList;
    [SerializeField] private float barAnimationTime = 2f;
    /// <summary>
    /// The tutorial instance created on the first tutorial press. While it exists, further presses
    /// create no new copy.
    /// </summary>
    private RectTransform tutorial;
    [SerializeField] private ToggleGroup bonusesToggleGroup;
    /// <summary>
    /// Filled by UpdateBonusRoutine in the same order as percentXP, one entry per
    /// TrainingBonusesAfter pair.
    /// </summary>
    [SerializeField] private List<int> percentValues;
    [SerializeField] private List<float> percentXP;

    private void ResetAllNode(){
        foreach(BonusContentSwitch bonusContentSwitch in percentNodeList){
            bonusContentSwitch.GetComponent<Toggle>().isOn = false;
        }
        for(int i = 0; i < percentBarList.Count; i++){
            percentBarList[i].fillAmount = 0;
        }
        for(int i = 0; i < percentTextList.Count; i++){
            percentTextList[i].text = "0%";
        }
    }

    private void OnTutorialButtonPress()
    {
        if (tutorial == null)
        {
            tutorial = Instantiate(bonusesTutorial, UIManager.inst.canvas.GetComponent<Transform>());
            tutorial.gameObject.SetActive(true);
        }
    }
    public void SetPercentData(List<int> percent)
    {
        // Indexes percentTextList by the position in percent, so percentTextList needs at least as
        // many entries as percent.
        for(int i = 0; i < percent.Count; i++){
            percentTextList[i].text = percent[i].ToString() + "%";
        }
        Anim_PercentDrillNode_Start();
    }

    [System.Obsolete("Use Anim_PercentDrillNode_Start instead.")]
    private IEnumerator playAnimationSequence(List<int> percent, float time){
        float elapsedTime = 0f;
        while (elapsedTime < time)
        {
            for(int i = 0; i < percent.Count; i++){
                percentBarList[i].fillAmount = Mathf.Lerp(0f, percent[i]/ 10f, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }
    }

    private void OnBackButtonPressed()
    {
        TopMenu.Instance.SetSubtitleMode(false);
        gameObject.SetActive(false);
        mainPage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unregisters the same two callbacks OnEnable registers, so each enable and disable cycle
    /// leaves TopMenu without stale handlers.
    /// </summary>
    private void OnDisable()
    {
        TopMenu.Instance.UnregisterOnTutorialButtonPressedCallback(OnTutorialButtonPress);
        TopMenu.Instance.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);
        ResetAllNode();
        foreach(var bonus in percentNodeList){
            bonus.ResetContent();
        }
    }

    private void OnEnable()
    {
        TopMenu.Instance.RegisterOnTutorialButtonPressedCallback(OnTutorialButtonPress);
        TopMenu.Instance.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);
        StartCoroutine(UpdateBonusRoutine());
        TopMenu.Instance.SetBackTitleText("BONUSES");
    }

    void Start()
    {
        string currentUserID = PlayerPrefs.HasKey("currentUserID") ? PlayerPrefs.GetString("currentUserID") : null;
        // When no user ID is stored or it differs from the current user, the tutorial state is
        // reset and this user's ID is saved.
        if(currentUserID == null || currentUserID != UserManager.Instance.UserData.ID.ToString()){
            UIManager.inst.ResetTutorial();
            PlayerPrefs.SetString("currentUserID", UserManager.Instance.UserData.ID.ToString());
        }
        foreach(BonusContentSwitch content in percentNodeList){
            // Each node's toggle forwards its new on/off value to that node's switchContent.
            content.GetComponent<Toggle>().onValueChanged.AddListener(p => content.switchContent(p));
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator UpdateBonusRoutine(){

        // The first wait avoids starting a request while TrainingManager is busy. The second waits
        // for that request before TrainingBonusesAfter is read.
        yield return new WaitWhile(() => TrainingManager.Instance.IsBusy);
        
        TrainingManager.Instance.GetTrainingBonus(null);

        yield return new WaitWhile(() => TrainingManager.Instance.IsBusy);
        percentValues.Clear();
        percentXP.Clear();
        foreach(var pair in TrainingManager.Instance.TrainingBonusesAfter){
            percentValues.Add(pair.Value.Bonus);
            percentXP.Add(pair.Value.PercentXP);
        }
        
        SetPercentData(percentValues);
    }

    public void ResetBonuses(){
        bonusesToggleGroup.SetAllTogglesOff();
    }

    private void Anim_PercentDrillNode_Start(){
        // iTween calls the onupdate and oncomplete methods by their string names on this
        // GameObject, so renaming them breaks the animation. The tween runs for 1 second with
        // linear easing.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 1f,
                "easetype", "linear",
                "onupdate", "Anim_PercentDrillNode_Update",
                "oncomplete", "Anim_PercentDrillNode_End",
                "oncompletetarget", gameObject
            )
        );
    }

    private void Anim_PercentDrillNode_Update(float current_time){
        for (int i = 0; i < percentBarList.Count; i++){
            // Converts the XP percent to a 0 to 1 fill scaled by tween progress. For example, 40
            // at progress 0.5 gives 0.2. percentXP needs an entry for every bar.
            percentBarList[i].fillAmount = percentXP[i] / 100 * current_time;
        }
    }

    private void Anim_PercentDrillNode_End(){
        for (int i = 0; i < percentBarList.Count; i++){
            // Sets each bar to its full target fill once the tween ends.
            percentBarList[i].fillAmount = percentXP[i] / 100;
        }
    }
}
