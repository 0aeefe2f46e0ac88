/*
 * A two-position switch built on a Slider that is limited to the whole numbers 0 and 1. Value 0
 * means left. UpdateUI shows the chosen side's sprite and label on the handle, then calls
 * onChangeValue. It runs after SetText, SetValue, and any slider change once Start has added the
 * listener.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlideButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Slider slider;

    [SerializeField]
    private Image handleImage;

    [SerializeField]
    private TextMeshProUGUI handleButtonText;
    [SerializeField]
    private TextMeshProUGUI leftButtonText;
    [SerializeField]
    private TextMeshProUGUI rightButtonText;

    [SerializeField]
    private Sprite leftOnSprite;
    [SerializeField]
    private Sprite rightOnSprite;
    [SerializeField]
    private Sprite leftOffSprite;
    [SerializeField]
    private Sprite rightOffSprite;

    /// <summary>
    /// The backing field is serialized so it shows in the inspector; UpdateUI recomputes it from
    /// the slider every time.
    /// </summary>
    [field: SerializeField]
    public bool isLeft { get; private set; }

    public Action onChangeValue;

    private void Start()
    {
        slider.minValue = 0;
        slider.maxValue = 1;
        slider.wholeNumbers = true;
        slider.onValueChanged.AddListener(ChangeValue);
    }

    public void SetText(String lefttext, String righttext)
    {
        // The labels are assigned before UpdateUI because the handle copies its text from
        // whichever side is active.
        leftButtonText.text = lefttext;
        rightButtonText.text = righttext;
        UpdateUI();
    }
    public void SetValue(int i)
    {
        slider.value = i;
        UpdateUI();
    }


    public void OnPointerClick(PointerEventData pointerEventData)
    {
    }

    private void ChangeValue(float value)
    {
        slider.value = value;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Only 0 counts as left; any other value, such as 1, shows the right sprite and label.
        isLeft = slider.value == 0;
        if (isLeft)
        {
            handleImage.sprite = leftOnSprite;
            handleButtonText.text = leftButtonText.text;
        }
        else
        {
            handleImage.sprite = rightOnSprite;
            handleButtonText.text = rightButtonText.text;
        }
        // Listeners are called on every UI refresh, including one caused by SetText, not only when
        // the side actually changes.
        if (onChangeValue != null)
        {
            onChangeValue();
        }
    }
}
