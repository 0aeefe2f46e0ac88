/*
 * Drives the tutorial popup view. It places the text group, picks the half or full assistant
 * image, toggles the backdrop and a localized button, and fires animator triggers to show or hide
 * the popup or only its bubble. The text is not written at once but when the animation helper
 * raises its finish event, so the line appears after the animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBasePlaymaker : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI tutorialText;

    [SerializeField]
    private RectTransform tutorialGroup;

    [SerializeField]
    private Image backDrop; 

    [SerializeField]
    private Animator animController;
    
    [SerializeField]
    private AnimationHelper helper;
    
    [SerializeField]
    private Image AssistantHalfImage;

    [SerializeField]
    private Image AssistantFullImage;

    [Header("Button")]

    [SerializeField]
    private RectTransform buttonGroup;

    [SerializeField]
    private Button button;

    [SerializeField]
    private TextMeshProUGUI buttonText;
        
    public void SetTutorialText(string textKey, bool isShowBackdrop, float posX, float posY, bool isFull = false)
    {
        AssistantHalfImage.enabled = !isFull;
        AssistantFullImage.enabled = isFull;

        tutorialGroup.anchoredPosition = new Vector3(posX, posY, 0);

        // Earlier listeners are removed so only the latest text key is applied when the animation
        // finishes.
        helper.OnFinishEvent.RemoveAllListeners();
        helper.OnFinishEvent.AddListener(() =>
        {
            tutorialText.text = Singleton<LocalizationManager>.Instance.GetText(textKey);
        });

        backDrop.enabled = isShowBackdrop;
    }

    private void OnEnable()
    {

    }

    public void HideTutorial()
    {
        // Resetting Show first keeps a pending Show trigger from firing after Hide.
        animController.ResetTrigger("Show");
        animController.SetTrigger("Hide");
    }

    public void HideBubble()
    {
        animController.ResetTrigger("Show");
        animController.SetTrigger("HideBubble");
    }

    public void ShowTutorial()
    {
        animController.SetTrigger("Show");
    }

    public void SetButton(bool isShow, string text)
    {
        // Text is localized only when the button is shown; a hidden button keeps its previous
        // text.
        if (isShow)
        {
            buttonText.text = Singleton<LocalizationManager>.Instance.GetText(text);
        }

        buttonGroup.gameObject.SetActive(isShow);
    }

    public Button GetButton()
    {
        return button;
    }
}
