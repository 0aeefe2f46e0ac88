/*
 * Confirms quitting the app when Escape is pressed. Update shows the popup, the exit button quits
 * the application, and the keep-playing and close buttons hide it again. Showing and hiding each
 * run a 0.3 second linear iTween from 0 to 1 or back, whose updates fade the content's alpha and
 * scale it between 0.9 and 1.0. The hide completion deactivates the container and sets isClose,
 * while the show completion clears it. Labels are localized in Start only when LocalizationManager
 * exists and is initialized; otherwise they keep their prefab text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class QuitConfirmationPopup : MonoBehaviour
{
    [Header("Popup")]
    [SerializeField] protected Animator AnimController;
    [SerializeField] private Image BlackOverlay;
    [SerializeField] protected Button closeButton;
    [HideInInspector]
    public bool isClose;
    [SerializeField] public Button keepPlayingBtn;
    [SerializeField] public Button exitBtn;
    [SerializeField] public GameObject container;
    [SerializeField] public CanvasGroup content;
    [SerializeField] public TextMeshProUGUI title_text;
    [SerializeField] public TextMeshProUGUI exit_btn_text;
    [SerializeField] public TextMeshProUGUI keepPlaying_btn_text;
    [SerializeField] public TextMeshProUGUI info_text;

    private bool isShowingPopup = false;

    private void Start() 
    {
        keepPlayingBtn.onClick.AddListener(Cancel);
        closeButton.onClick.AddListener(Cancel);
        exitBtn.onClick.AddListener(QuitApplication);

        LocalizationManager lm = LocalizationManager.Instance;

        // Start runs once, so if localization is not ready yet the text stays unlocalized for this
        // instance's lifetime.
        if (lm == null || !lm.IsInitialized)
        {
            return;
        }

        // localize text
        title_text.text = lm.GetText(LocalizationKeys.Menu.exit);
        info_text.text = lm.GetText(LocalizationKeys.Menu.want_to_quit);
        keepPlaying_btn_text.text = lm.GetText(LocalizationKeys.Menu.keep_playing);
        exit_btn_text.text = lm.GetText(LocalizationKeys.Menu.exit);
    }

    private void Update() 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SpawnPopup();
        }
    }

    private void QuitApplication() 
    {
        Debug.Log("QuitConfirmationPopup: application quit.");
        Application.Quit();
    }

    private void Cancel()
    {
        Deactivate();
    }
    
    public void SpawnPopup() 
    {        
        animToShowPopup();
        isShowingPopup = true;
    }

    public void Deactivate() 
    {
        animToHidePopup();
        isShowingPopup = false;
    }

    private void animToShowPopup()
    {
        content.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        container.SetActive(true);

        // iTween calls AnimPlay_Popup on each update and AnimEnd_ShowPopup at the end, by method
        // name on this GameObject, so renaming either method breaks the animation.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.3f, "easetype", "linear",
            "onupdate", "AnimPlay_Popup", "oncomplete", "AnimEnd_ShowPopup", "oncompletetarget",
            this.gameObject));      
    }

    private void animToHidePopup()
    {
        content.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.3f, "easetype", "linear",
            "onupdate", "AnimPlay_Popup", "oncomplete", "AnimEnd_HidePopup", "oncompletetarget",
            this.gameObject));
    }

    /// <summary>
    /// Maps progress to scale 0.9 + progress/10 (for example, 0.5 gives 0.95) and uses progress
    /// directly as the content alpha.
    /// </summary>
    private void AnimPlay_Popup(float alpha)
    {       
        content.gameObject.transform.localScale = new Vector3(0.9f + alpha / 10f, 0.9f + alpha / 10f, 1.0f);
        content.alpha = alpha;
    }

    private void AnimEnd_ShowPopup()
    {
        content.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        content.alpha = 1.0f;
        isClose = false;
    }

    private void AnimEnd_HidePopup()
    {
        // Scale is left at zero while hidden, and animToShowPopup resets it to 0.9 before showing.
        content.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        content.alpha = 0.0f;  
        container.SetActive(false);
        isClose = true;
    }
}
