/*
 * Drives a training popup built around a star slider. The increase and decrease buttons move the
 * slider in steps of 0.2, and SetStarSlider redraws the stars, the value text and the button
 * states from the slider's current value. The remaining setters write three groups of five skill
 * percents, plus a compare copy of each group tinted by a flag, into label lists whose order
 * matches the parameters.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PlayerViewTrainerContent : MonoBehaviour 
{
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button increaseButton;
    [SerializeField] private Button decreaseButton;
    [SerializeField] private Slider starSlider;
    [SerializeField] private List<Image> starImages;
    [SerializeField] private Text starStatus;
    [SerializeField] private Text starPoint;
    [SerializeField] private List<Text> battingTextList;
    [SerializeField] private List<Text> bowlingTextList;
    [SerializeField] private List<Text> physicalTextList;
    [SerializeField] private List<Text> battingCompareTextList;
    [SerializeField] private List<Text> bowlingCompareTextList;
    [SerializeField] private List<Text> physicalCompareTextList;
    [SerializeField] private Color enabledColor;
    [SerializeField] private Color disableColor;
    [SerializeField] private Text tokenCountText;
    /// <summary>
    /// Working value for the step methods. Each step reloads it from the slider, so the serialized
    /// default only matters if something reads it before any step.
    /// </summary>
    [SerializeField] private float starValue = 1.0f;
    #region MonoBehaviour
    void Start() 
    {
        SetStarSlider();
    }
    #endregion

    #region private function
    void Update() 
    {
        
    }
    #endregion

    #region public function
    
    public void SetConfirmButton(bool isActive, int tokenAmount)
    {
        confirmButton.interactable = isActive;
        tokenCountText.text = tokenAmount.ToString();
    }

    /// <summary>
    /// Star i is fully opaque when i ≤ value − 1. For 2.4, stars 0 and 1 (0 ≤ 1.4 and 1 ≤ 1.4) are
    /// opaque and star 2 onward sits at 0.5. The value text shows two decimals, "(2.40)". Every
    /// star image needs a CanvasGroup.
    /// </summary>
    public void SetStarSlider()
    {
        for (int i = 0; i < starImages.Count; i++)
        {
            starImages[i].GetComponent<CanvasGroup>().alpha = (i <= starSlider.value - 1) ? 1f : 0.5f;
        }

        starPoint.text = $"({starSlider.value:0.00})";
        
        // Exact float comparison works at the ends because the step methods clamp to exactly
        // maxValue and minValue.
        increaseButton.interactable = !(starSlider.value == starSlider.maxValue);
        decreaseButton.interactable = !(starSlider.value == starSlider.minValue);
    }
    
    public void EnableSliderWholeMode()
    {
        starSlider.wholeNumbers = true;
    }
    
    public void DisableSliderWholeMode()
    {
        starSlider.wholeNumbers = false;
    }
    
    /// <summary>
    /// Whole-number mode is switched off first; in that mode the slider rounds the value, and a 0.2
    /// step would be lost. For example, 4.9 becomes 5.1 and is clamped to a max of 5.
    /// </summary>
    public void IncreaseStarPercent()
    {
        starSlider.wholeNumbers = false;
        
        starValue = starSlider.value;
        starValue += 0.2f;

        if (starValue >= starSlider.maxValue)
        {
            starValue = starSlider.maxValue;
        }
        starSlider.value = starValue;
    }
    
    /// <summary>
    /// Mirror of IncreaseStarPercent: it subtracts 0.2 and clamps to minValue.
    /// </summary>
    public void DecreaseStarPercent()
    {
        starSlider.wholeNumbers = false;
        
        starValue = starSlider.value;
        starValue -= 0.2f;

        if (starValue <= starSlider.minValue)
        {
            starValue = starSlider.minValue;
        }
        starSlider.value = starValue;
    }

    /// <summary>
    /// Each list needs at least five labels, ordered like the parameters.
    /// </summary>
    public void SetBattingStat(float battingPercent, float dexterityPercent, float decisionMakingPercent, float anticipationPercent, float battingCreativityPercent)
    {
        battingTextList[0].text = battingPercent.FormatPercent1Point();
        battingTextList[1].text = dexterityPercent.FormatPercent1Point();
        battingTextList[2].text = decisionMakingPercent.FormatPercent1Point();
        battingTextList[3].text = anticipationPercent.FormatPercent1Point();
        battingTextList[4].text = battingCreativityPercent.FormatPercent1Point();
    }
    
    public void SetBowlingStat(float bowlingPercent, float catchingPercent, float divingPercent, float bowlCreativityPercent,float bowlingReactionPercent)
    {
        bowlingTextList[0].text = bowlingPercent.FormatPercent1Point();
        bowlingTextList[1].text = catchingPercent.FormatPercent1Point();
        bowlingTextList[2].text = divingPercent.FormatPercent1Point();
        bowlingTextList[3].text = bowlCreativityPercent.FormatPercent1Point();
        bowlingTextList[4].text = bowlingReactionPercent.FormatPercent1Point();
    }
    
    public void SetPhysicalStat(float strengthPercent, float speedPercent, float staminaPercent, float physicReactionPercent, float communicationPercent)
    {
        physicalTextList[0].text = strengthPercent.FormatPercent1Point();
        physicalTextList[1].text = speedPercent.FormatPercent1Point();
        physicalTextList[2].text = staminaPercent.FormatPercent1Point();
        physicalTextList[3].text = physicReactionPercent.FormatPercent1Point();
        physicalTextList[4].text = communicationPercent.FormatPercent1Point();
    }
    
    /// <summary>
    /// Writes the values whatever the flag is. isCompare only switches all five labels between
    /// enabledColor and disableColor.
    /// </summary>
    public void SetCompareBattingStat(float battingPercent, float dexterityPercent, float decisionMakingPercent, float anticipationPercent, float battingCreativityPercent, bool isCompare)
    {
        battingCompareTextList[0].text = battingPercent.FormatPercent1Point();
        battingCompareTextList[1].text = dexterityPercent.FormatPercent1Point();
        battingCompareTextList[2].text = decisionMakingPercent.FormatPercent1Point();
        battingCompareTextList[3].text = anticipationPercent.FormatPercent1Point();
        battingCompareTextList[4].text = battingCreativityPercent.FormatPercent1Point();

        foreach (Text battingText in battingCompareTextList)
        {
            battingText.color = isCompare ? enabledColor : disableColor;
        }
    }
    
    public void SetCompareBowlingStat(float bowlingPercent, float catchingPercent, float divingPercent, float bowlCreativityPercent,float bowlingReactionPercent, bool isCompare)
    {
        bowlingCompareTextList[0].text = bowlingPercent.FormatPercent1Point();
        bowlingCompareTextList[1].text = catchingPercent.FormatPercent1Point();
        bowlingCompareTextList[2].text = divingPercent.FormatPercent1Point();
        bowlingCompareTextList[3].text = bowlCreativityPercent.FormatPercent1Point();
        bowlingCompareTextList[4].text = bowlingReactionPercent.FormatPercent1Point();

        foreach (Text bowlingText in bowlingCompareTextList)
        {
            bowlingText.color = isCompare ? enabledColor : disableColor;
        }
    }
    
    public void SetComparePhysicalStat(float strengthPercent, float speedPercent, float staminaPercent, float physicReactionPercent, float communicationPercent, bool isCompare)
    {
        physicalCompareTextList[0].text = strengthPercent.FormatPercent1Point();
        physicalCompareTextList[1].text = speedPercent.FormatPercent1Point();
        physicalCompareTextList[2].text = staminaPercent.FormatPercent1Point();
        physicalCompareTextList[3].text = physicReactionPercent.FormatPercent1Point();
        physicalCompareTextList[4].text = communicationPercent.FormatPercent1Point();
        
        foreach (Text physicalText in physicalCompareTextList)
        {
            physicalText.color = isCompare ? enabledColor : disableColor;
        }
    }
    #endregion
}
