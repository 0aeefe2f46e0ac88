/*
 * Plays a win or lose result animation and then hands off to the match report.
 * SetWinLoseAndMatchReportData stores the match data, hides both groups and starts one of two
 * iTween chains. Each chain steps through named callbacks and ends by setting its alphas to 1 and
 * isPlaying to false. Closing through the close button or GotoMatchReportButton despawns this
 * popup and spawns MatchReportNewPopup with the stored data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupWinLosePopup : BasePopup
{
    [Header("ObjectGroup")]
    [SerializeField]
    private GameObject loseGroup;
    [SerializeField]
    private GameObject winGroup;
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private CanvasGroup title_canvas;
    [SerializeField]
    private RectTransform title_rect;
    [SerializeField]
    private Button GotoMatchReportButton;
    [SerializeField]
    private RectTransform popup_rect;

    /// <summary>
    /// Serialized, but SetWin overwrites it on every call.
    /// </summary>
    [SerializeField]
    private bool isWin;
    [SerializeField]
    private float minHeightpopup;
    [SerializeField]
    private float maxHeightpopup;

    [Header("Win")]
    [SerializeField]
    private CanvasGroup winCanvas;
    [SerializeField]
    private SetEmblemTemplate winEmblem;
    [SerializeField]
    private CanvasGroup winEmblem_canvas;
    [SerializeField]
    private RectTransform winBG_rect;
    [SerializeField]
    private RectTransform winLight1_rect;
    [SerializeField]
    private RectTransform winLight2_rect;
    [SerializeField]
    private CanvasGroup winLight1_canvas;
    [SerializeField]
    private GameObject confetti;

    /// <summary>
    /// Horizontal target of the background pan; PlayAnimWin_panBG moves x from 0 to this value.
    /// </summary>
    [SerializeField]
    private float winBG_rect_pos = 62;
    [SerializeField]
    private float winLight1_rect_start = 710f;
    [SerializeField]
    private float winLight1_rect_end = 279;
    [SerializeField]
    private float winLight2_rect_start = 810f;
    [SerializeField]
    private float winLight2_rect_end = 514f;
    
    /// <summary>
    /// Overwritten in StartAnimWin as end minus start; with the defaults, light 1 moves by -431 and
    /// light 2 by -296.
    /// </summary>
    [SerializeField]
    private float winLight1_rect_delta;
    [SerializeField]
    private float winLight2_rect_delta;
    

    [Header("Lose")]
    [SerializeField]
    private CanvasGroup loseCanvas;
    [SerializeField]
    private SetEmblemTemplate loseEmblem;
    [SerializeField]
    private CanvasGroup loseEmblem_canvas;
    [SerializeField]
    private RectTransform loseFade_rect;

    [Header("NextPopup")]
    [SerializeField]
    private BasePopup popup;

    [SerializeField]
    private MatchData matchData;
    [SerializeField]
    private MatchReportData matchReportData;
    [SerializeField]
    private MatchReward matchReward;
    [SerializeField]
    private bool isCupMatch;
    private bool viewLiveMatch;

    [SerializeField]
    private bool isPlaying = true;

    void Start()
    {
        // Added once in Start; the close button listener is handled in
        // SetWinLoseAndMatchReportData.
        GotoMatchReportButton.onClick.AddListener(ClosePopup);
    }

    void OnEnable()
    {

    }

    void SetWin(bool isWin)
    {
        this.isWin = isWin;
        if (isWin)
        {
            title.text = "You win!";

            StartAnimWin();
        }
        else
        {
            title.text = "You lose...";

            StartAnimLose();
        }
    }

    void ClosePopup()
    {
        UIManager.inst.DespawnPopup("CupWinLosePopup");

        OpenNextPopup();
    }
    private void OpenNextPopup()
    {
        BasePopup popupMatch = UIManager.inst.SpawnPopup("MatchReportNewPopup");
        // The top menu live button is disabled before the report is filled from the stored fields.
        TopMenu.Instance.Menu.EnableLiveButton(false);
        var matchReportPopup = popupMatch.GetComponent<MatchReportNewPopup>();
        matchReportPopup.PopulateData(matchData, matchReportData, matchReward, isCupMatch,viewLiveMatch);

    }
    /// <summary>
    /// Entry point; both groups are hidden first so only the group chosen by SetWin becomes
    /// visible.
    /// </summary>
    public void SetWinLoseAndMatchReportData(bool isWin, MatchData matchData, MatchReportData matchReportData, MatchReward matchReward = null, bool isCupMatch = false,bool viewLiveMatch=false)
    {

        loseGroup.SetActive(false);
        winGroup.SetActive(false);
        print("isWin " + isWin);
        isPlaying = true;

        this.matchData = matchData;
        this.matchReportData = matchReportData;
        this.matchReward = matchReward;
        this.isCupMatch = isCupMatch;
        this.viewLiveMatch = viewLiveMatch;
        SetWin(isWin);

        // Removed before adding so a reused popup runs ClosePopup only once per press.
        closeButton.onClick.RemoveListener(ClosePopup);
        closeButton.onClick.AddListener(ClosePopup);
    }

    void SetPopup(float height, float y)
    {
        popup_rect.sizeDelta = new Vector2(popup_rect.sizeDelta.x, height);
        popup_rect.anchoredPosition = new Vector2(popup_rect.anchoredPosition.x, y);
    }

    #region lose

    void StartAnimLose()
    {
        loseGroup.SetActive(true);
        winGroup.SetActive(false);
        loseCanvas.alpha = 0f;
        loseEmblem_canvas.alpha = 0;

        // The fade strip starts at half width on x and scales back to full in PlayAnimLose_Fade.
        loseFade_rect.gameObject.transform.localScale = new Vector3(0.5f, 1f, 1f);

        SetPopup(minHeightpopup, 263.38f);
        title_canvas.alpha = 0f;

        // iTween calls these callbacks by name, so renaming PlayAnimLose, PlayAnimLose_Fade or the
        // later callbacks breaks the chain without a compile error.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "PlayAnimLose", "onupdatetarget", gameObject, "oncomplete", "PlayAnimLose_Fade", "oncompletetarget", gameObject));
    }

    void PlayAnimLose(float value)
    {
        loseCanvas.alpha = value;
        title_canvas.alpha = value;

        // Grows the height from min to max while y + height/2 stays max/2 + 263.38; min 300, max
        // 500 and value 0.5 give height 400 and y 313.38.
        var delta = maxHeightpopup - minHeightpopup;
        var y = maxHeightpopup / 2;
        var t = delta * value;
        var current = minHeightpopup + t;
        var halfHeight = current / 2;
        SetPopup(current, y - halfHeight + 263.38f);
    }

    void PlayAnimLose_Fade()
    {
        iTween.ScaleTo(loseFade_rect.gameObject, new Vector3(1f, 1f, 1f), 0.6f);
        // The emblem fade starts 0.3 s in, while the 0.6 s scale of the fade strip is still
        // running.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.4f, "easetype", iTween.EaseType.easeInOutSine, "delay", 0.3f, "onupdate", "PlayAnimLose_FadeEmblem", "onupdatetarget", gameObject, "oncomplete", "EndAnimLose", "oncompletetarget", gameObject));
    }

    void PlayAnimLose_FadeEmblem(float value)
    {
        loseEmblem_canvas.alpha = value;
    }

    void EndAnimLose()
    {
        // Sets the final values directly rather than relying on the last tween update.
        loseFade_rect.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        loseCanvas.alpha = 1f;
        loseEmblem_canvas.alpha = 1f;
        title_canvas.alpha = 1f;
        isPlaying = false;
    }

    #endregion lose

    #region Win

    void StartAnimWin()
    {
        // Confetti is turned off during the reset and turned on again after the lights are placed
        // at their start.
        confetti.gameObject.SetActive(false);

        loseGroup.SetActive(false);
        winGroup.SetActive(true);

        winCanvas.alpha = 0f;
        winEmblem_canvas.alpha = 0;


        winBG_rect.anchoredPosition = new Vector2(0, winBG_rect.anchoredPosition.y);
        winLight1_rect_delta = winLight1_rect_end - winLight1_rect_start;
        winLight2_rect_delta = winLight2_rect_end - winLight2_rect_start;

        winLight1_rect.anchoredPosition = new Vector2(winLight1_rect_start, winLight1_rect.anchoredPosition.y);
        winLight2_rect.anchoredPosition = new Vector2(winLight2_rect_start, winLight2_rect.anchoredPosition.y);
        winLight1_canvas.alpha = 0f;

        confetti.gameObject.SetActive(true);


        // Three tweens start together: a 0.3 s fade that chains to the emblem, a 0.8 s background
        // pan and a 1.4 s light pan. Only the fade completes into EndAnimWin, which can run after
        // about 0.9 s, before the lights finish.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "PlayAnimWin", "onupdatetarget", gameObject, "oncomplete", "PlayAnimWin_showEmblem", "oncompletetarget", gameObject));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.8f, "easetype", iTween.EaseType.easeOutExpo, "onupdate", "PlayAnimWin_panBG", "onupdatetarget", gameObject));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 1.4f, "easetype", iTween.EaseType.easeOutExpo, "onupdate", "PlayAnimWin_panLights", "onupdatetarget", gameObject));
    }

    void PlayAnimWin_panBG(float value)
    {
        winBG_rect.anchoredPosition = new Vector2(winBG_rect_pos * value, winBG_rect.anchoredPosition.y);
    }

    void PlayAnimWin_panLights(float value)
    {
        winLight1_canvas.alpha = value;

        // With the defaults, at value 0.5 light 1 sits at 710 + (-431 × 0.5) = 494.5.
        winLight1_rect.anchoredPosition = new Vector2(winLight1_rect_start + (winLight1_rect_delta * value), winLight1_rect.anchoredPosition.y);
        winLight2_rect.anchoredPosition = new Vector2(winLight2_rect_start + (winLight2_rect_delta * value), winLight2_rect.anchoredPosition.y);
    }

    void PlayAnimWin(float value)
    {
        winCanvas.alpha = value;
        title_canvas.alpha = value;
    }

    void PlayAnimWin_showEmblem()
    {
        // Punches the emblem scale by 2 on x and y over 0.5 s while its alpha fades in over 0.6 s.
        iTween.PunchScale(winEmblem.gameObject, new Vector3(2f, 2f, 0), 0.5f);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.6f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "PlayAnimWin_fadeEmblem", "onupdatetarget", gameObject, "oncomplete", "EndAnimWin", "oncompletetarget", gameObject));
    }

    void PlayAnimWin_fadeEmblem(float value)
    {
        winEmblem_canvas.alpha = value;
    }

    void EndAnimWin()
    {
        winCanvas.alpha = 1f;
        title_canvas.alpha = 1f;
        isPlaying = false;
    }

    #endregion Win
}
