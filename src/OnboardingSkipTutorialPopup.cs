/*
 * Shows a localized choice between skipping the tutorial and playing it, then runs whichever
 * callback the caller supplied and reports the choice to analytics. Start wires both buttons and
 * fills the four labels from default localization keys, so keys passed to SetPopup before Start
 * has run are replaced by those defaults. Both callbacks are optional and stay null until
 * SetCallback is called.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OnboardingSkipTutorialPopup : BasePopup
{
    [SerializeField] private Button skipButton;
    [SerializeField] private Button gotoTutorialButton;

    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI infoText;
    [SerializeField] private TextMeshProUGUI skipText;
    [SerializeField] private TextMeshProUGUI gotoTutorialText;
    
    private Action callback_skip = null;
    private Action callback_play = null;

    private void Start()
    {
        skipButton.onClick.AddListener(OnSkip);
        gotoTutorialButton.onClick.AddListener(OnGoToTutorial);
        
        SetPopup(LocalizationKeys.Menu.welcome_manager, LocalizationKeys.Menu.ask_skip_tutorial, LocalizationKeys.Menu.skip_to_play, LocalizationKeys.Menu.go_to_tutorial);
    }

    /// <summary>
    /// Takes localization keys, not display text, and resolves each one through LocalizationManager
    /// before assigning it.
    /// </summary>
    public void SetPopup(string titleText, string infoText, string skipText, string gotoTutorialText)
    {
        this.titleText.text = LocalizationManager.Instance.GetText(titleText);
        this.infoText.text = LocalizationManager.Instance.GetText(infoText);
        this.skipText.text = LocalizationManager.Instance.GetText(skipText);
        this.gotoTutorialText.text = LocalizationManager.Instance.GetText(gotoTutorialText);
    }

    public void SetCallback(Action callback_skip, Action callback_play)
    {
        this.callback_skip = callback_skip;
        this.callback_play = callback_play;
    }

    /// <summary>
    /// Runs the skip callback if one is set, then logs the tutorial start with true for skipped;
    /// nothing here closes the popup.
    /// </summary>
    public void OnSkip()
    {
        if(callback_skip != null) callback_skip();
        AnalyticManager.Instance.StartTutorial(true);
    }

    public void OnGoToTutorial()
    {
        if(callback_play != null) callback_play();
        AnalyticManager.Instance.StartTutorial(false);
    }
}
