/*
 * Shows and hides a store-redirect popup with a 0.3 second fade-and-scale tween. SetInfo fills the
 * texts before SpawnPopup is called. SpawnPopup and Deactivate start an iTween value run from 0 to
 * 1 or back. During the run iTween calls AnimPlay_Popup by name on each update, and at the end it
 * calls AnimEnd_ShowPopup or AnimEnd_HidePopup. These fix the final scale and alpha, toggle the
 * container and set isShowingPopup. The P and D keys also trigger show and hide from Update.
 */
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class MigrateAppPopup : MonoBehaviour
{    
    [SerializeField]
    private Button gotoStoreButton;

    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI infoText1;
    [SerializeField]
    private TextMeshProUGUI infoText2;
    [SerializeField]
    private TextMeshProUGUI gotoStoreButtonText;

    [SerializeField]
    private GameObject container;
    [SerializeField]
    private CanvasGroup content;

    [SerializeField]
    private bool isShowingPopup = false;
    [SerializeField]
    private bool isClose = false;

    /// <summary>
    /// Both store links keep these defaults until SetGotoStoreUrl replaces them.
    /// </summary>
    private string App_iOS_URL = "https://itunes.apple.com/us/app/facebook/id284882215?mt=8";
	private string App_Android_URL = "https://play.google.com/store/apps/details?id=com.DalvaVo.CricketTycoon";

    // Use this for initialization
    void Start()
    {
        gotoStoreButton.onClick.AddListener(GotoStore);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            SpawnPopup();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            Deactivate();
        }
    }

    public void SetGotoStoreUrl(string googleStoreUrl, string iTuneStoreUrl)
    {
		App_Android_URL = googleStoreUrl;
		App_iOS_URL = iTuneStoreUrl;
    }

    void GotoStore()
    {
        // Opens the link currently held for the Android store.
        Application.OpenURL(App_Android_URL);
        Debug.Log("Goto playstore: "+ App_Android_URL);
    }

    //call before SpawnPopup
    public void SetInfo(string title, string info, string gotoStore)
    {
        titleText.text = title;
        infoText1.text = info;
        gotoStoreButtonText.text = gotoStore;
    }

    public void SpawnPopup()
    {
        animToShowPopup();
    }

    public void Deactivate()
    {
        animToHidePopup();
    }

    private void animToShowPopup()
    {
        // Starts slightly small so the scale-up to full size is visible, and the container must be
        // active before the tween runs for the content to be seen.
        content.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        container.SetActive(true);
        // iTween looks up the onupdate and oncomplete names as methods on this GameObject, so
        // renaming AnimPlay_Popup or the AnimEnd methods would stop them being called.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "easetype", "linear", "onupdate", "AnimPlay_Popup", "oncomplete", "AnimEnd_ShowPopup", "oncompletetarget", this.gameObject));
    }

    private void animToHidePopup()
    {
        content.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "easetype", "linear", "onupdate", "AnimPlay_Popup", "oncomplete", "AnimEnd_HidePopup", "oncompletetarget", this.gameObject));
    }

    void AnimPlay_Popup(float alpha)
    {
        // Maps the tween value to scale and opacity together: 0 gives scale 0.9 and alpha 0, 0.5
        // gives 0.95 and 0.5, and 1 gives full size and alpha 1.
        content.gameObject.transform.localScale = new Vector3(0.9f+alpha/10, 0.9f+alpha/10, 1f);
        content.alpha = alpha;
    }

    void AnimEnd_ShowPopup()
    {
        content.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        content.alpha = 1f;
        isShowingPopup = true;
    }

    void AnimEnd_HidePopup()
    {
        // Scale ends at zero rather than 0.9; animToShowPopup sets it back to 0.9 before the next
        // show.
        content.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
        content.alpha = 0f;
        container.SetActive(false);
        isShowingPopup = false;
    }
}
