/*
 * Drives a two-page asset download popup: a notice page that states the required data size, and a
 * download page with a progress bar, a moving ball and a scrolling tiled strip. The calls run in
 * order: Show fades the popup in on the notice page, StartDownload moves to the download page and
 * raises OnStartDownload, the progress setters fill in text and the bar, PlayFinish raises
 * OnFinishDownloadAnim, and Hide fades the popup out. The isShow flag and the STATE value together
 * decide which animations run and which page canvas fades. The transitions use iTween ValueTo,
 * which calls the update and completion methods by their string names, so renaming those methods
 * breaks the animations.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingAssetBundlePopup : MonoBehaviour
{
    /// <summary>
    /// Phases of the popup; FixedUpdate, AnimPlay_HidePopup and IsFinished all branch on this
    /// value.
    /// </summary>
    public enum STATE
    {
        NOTICE,
        DOWNLOADING,
        FINISH
    }

    [Header("Popup")]
    [SerializeField] bool isShow = false;
    [SerializeField] bool isFinished = false;
    [SerializeField] STATE state = STATE.NOTICE;
    [SerializeField] RectTransform popup_rect;
    [SerializeField] CanvasGroup popup_canvas;
    [Header("Notice Page")]
    [SerializeField] RectTransform noticePage_rect;
    [SerializeField] CanvasGroup noticePage_canvas;
    [SerializeField] Button noticePage_button_ok;

    [SerializeField] TextMeshProUGUI noticePage_info_text;
    [SerializeField] Image wifiImage;
    [Header("Download Page")]
    [SerializeField] RectTransform downloadPage_rect;
    [SerializeField] CanvasGroup downloadPage_canvas;
    [SerializeField] TextMeshProUGUI downloadPage_info_text;
    [SerializeField] TextMeshProUGUI downloadPage_datasize_text;
    [SerializeField] RawImage downloadPage_progressbar_field;
    [SerializeField] Image downloadPage_progressbar;
    [SerializeField] RectTransform downloadPage_ball_image;
    [SerializeField] float progressbar_size_x = 963.0f;
    /// <summary>
    /// Horizontal UV offset of the tiled strip, kept in the range 0 to 1 by FixedUpdate.
    /// </summary>
    [SerializeField] float tile_anim_field_x = 0.0f;

    public System.Action OnStartDownload;
    public System.Action OnFinishDownloadAnim;

    [Header("Quotes")]
    [SerializeField] Dictionary<string, string> assetQuotes = new Dictionary<string, string>();
    /// <summary>
    /// SetProgressBar picks one of these four entries by progress quarter when isUseQuotes is set.
    /// </summary>
    string[] quotes = { "Start your manager career today!", "Build your cricket team.", "Compete against managers on daily cup.", "Lead your team to the top!" };
    [SerializeField] bool isUseQuotes = true;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Scrolls the strip only while the download page is showing. The offset drops 0.02 each fixed
    /// step and wraps to 1 once it goes below 0, so one full scroll cycle takes about 50 fixed
    /// steps.
    /// </summary>
    private void FixedUpdate()
    {
        if(state == STATE.DOWNLOADING && isShow)
        {
            tile_anim_field_x -= 0.02f;
            if (tile_anim_field_x < 0.0f)
                tile_anim_field_x = 1.0f;
            downloadPage_progressbar_field.uvRect = new Rect(new Vector2(tile_anim_field_x, 1.0f), downloadPage_progressbar_field.uvRect.size);
        }
    }

    public void StartDownload()
    {
        Anim_ToDownloadPage();
    }

    public void Show()
    {
        Anim_ShowPopup();
    }
    public void Hide()
    {
        Anim_HidePopup();
    }
    public void PlayFinish()
    {
        Anim_FinishDownload();
    }

    public STATE GetState()
    {
        return state;
    }
    public bool IsShow()
    {
        return isShow;
    }
    public bool IsFinished()
    {
        // Both the state and the flag must agree; ShowDownloadPage clears the flag, and
        // AnimEnd_FinishDownload sets it back to true.
        return (state == STATE.FINISH) && isFinished;
    }

    public void SetActiveNoticePageButton(bool isActive)
    {
        noticePage_button_ok.gameObject.SetActive(isActive);
    }

    public void SetActiveNoticePageWifiImage(bool isActive)
    {
        wifiImage.gameObject.SetActive(isActive);
    }
    
    public void SetNoticeInfo(float dataRequiredSize)
    {
        // Rounds to two decimals, so 12.3456 becomes "12.35".
        string size = string.Format("{0:0.00}", dataRequiredSize);
        noticePage_info_text.text = string.Format("New game data required\n(size: {0} MB)\nRecommend download under stable\nWiFi connection.\n\n<size=80%><color=\"red\">If this is your first time, it might take a while.", size);
    }

    public void SetNoticeInfoText(string text)
    {
        noticePage_info_text.text   = text;
    }

    public string GetQuote(string key)
    {
        string quote = string.Empty;
        if (assetQuotes.TryGetValue(key, out quote) == false)
            return string.Empty;
        return quote;
    }

    /// <summary>
    /// 로딩 텍스트 업데이트
    /// </summary>
    /// <param name="filename">다운로드 파일 이름</param>
    /// <param name="currentDownloadfiles">현재 다운로드 완료된 파일 갯수</param>
    /// <param name="totalDownloadfiles">총 다운로드 해야하는 파일 갯수</param>
    /// <param name="currentDownloadSize">현재 다운로드 완료된 데이터 사이즈</param>
    /// <param name="totalDownloadSize">총 다운로드 해야하는 데이터 사이즈</param>
    public void SetLoadingInfo(string filename, int currentDownloadfiles, int totalDownloadfiles, float currentDownloadSize, float totalDownloadSize)
    {
        // When quotes are on, SetProgressBar writes the header line instead, so the file-count
        // text is skipped. The size line is updated in either case.
        if (!isUseQuotes)
            downloadPage_info_text.text = string.Format("{0} files download {1}/{2} files", filename, currentDownloadfiles, totalDownloadfiles);
        SetLoadingSizeInfo(currentDownloadSize, totalDownloadSize);
    }
    
    public void SetLoadingHeaderInfo(string text)
    {
        downloadPage_info_text.text = text;
    }

    public void SetLoadingSizeInfo(float currentDownloadSize, float totalDownloadSize)
    {
        downloadPage_datasize_text.text = string.Format("{0} / {1} MB", currentDownloadSize.ToString("F2"), totalDownloadSize.ToString("F2"));
    }

    public void SetProgressBar(float value)
    {
        // Picks the quote by quarter of progress. For example, 0.6 falls in the (0.5, 0.75] band
        // and shows quotes[2]. At 1.0 or above the last quote stays on screen.
        if (isUseQuotes)
        {
            if (value < 1.0f)
            {
                if (value > 0.75f)
                    downloadPage_info_text.text = quotes[3];
                else if (value > 0.5f)
                    downloadPage_info_text.text = quotes[2];
                else if (value > 0.25f)
                    downloadPage_info_text.text = quotes[1];
                else
                    downloadPage_info_text.text = quotes[0];
            }
        }

        // The bar's width shrinks as progress grows, covering the part that is not yet done. With
        // the default width of 963 and a value of 0.4, size is 577.8 and the ball sits at 481.5 −
        // 577.8 = −96.3.
        float size = progressbar_size_x * (1.0f - value);
        downloadPage_progressbar.rectTransform.sizeDelta = new Vector2(size, downloadPage_progressbar.rectTransform.sizeDelta.y);
        float ballpos = (progressbar_size_x / 2.0f) - size;
        downloadPage_ball_image.anchoredPosition = new Vector2(ballpos, downloadPage_ball_image.anchoredPosition.y);
    }

    /// <summary>
    /// Puts the popup back in its pre-show layout: the notice page is active, the OK button and
    /// strip are hidden, the size matches the notice page, and the scale is 0.9 so the show tween
    /// can grow it to 1.
    /// </summary>
    public void ResetUIPopup()
    {
        noticePage_button_ok.gameObject.SetActive(false);
        noticePage_rect.gameObject.gameObject.SetActive(true);
        downloadPage_rect.gameObject.gameObject.SetActive(false);
        downloadPage_progressbar_field.gameObject.SetActive(false);
        popup_rect.sizeDelta = new Vector2(noticePage_rect.sizeDelta.x, noticePage_rect.sizeDelta.y);
        popup_rect.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }

    void ShowNoticePage()
    {
        noticePage_canvas.alpha = 1.0f;
        downloadPage_canvas.alpha = 0.0f;
        noticePage_rect.gameObject.gameObject.SetActive(true);
        downloadPage_rect.gameObject.gameObject.SetActive(false);
        popup_rect.sizeDelta = new Vector2(noticePage_rect.sizeDelta.x, noticePage_rect.sizeDelta.y);
        popup_rect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        state = STATE.NOTICE;
    }

    void ShowDownloadPage()
    {
        noticePage_canvas.alpha = 0.0f;
        downloadPage_canvas.alpha = 1.0f;
        noticePage_button_ok.gameObject.SetActive(false);
        noticePage_rect.gameObject.gameObject.SetActive(false);
        downloadPage_rect.gameObject.gameObject.SetActive(true);
        popup_rect.sizeDelta = new Vector2(downloadPage_rect.sizeDelta.x, downloadPage_rect.sizeDelta.y);
        popup_rect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        downloadPage_progressbar_field.gameObject.SetActive(true);
        state = STATE.DOWNLOADING;
        isFinished = false;
        // The download itself begins here, at the end of the page transition, and not when
        // StartDownload is called.
        OnStartDownload();
    }

    void SetBall(float value)
    {
        float rightpos = downloadPage_progressbar_field.rectTransform.sizeDelta.x * value;
        float ballpos = downloadPage_progressbar_field.rectTransform.anchoredPosition.x + rightpos - (downloadPage_progressbar_field.rectTransform.sizeDelta.x / 2.0f);
        downloadPage_ball_image.anchoredPosition = new Vector2(ballpos, downloadPage_ball_image.position.y);
    }

    #region Tweener
    /// <summary>
    /// 팝업 생성 애니메이션
    /// </summary>
    void Anim_ShowPopup()
    {
        // Only starts from the hidden state; the layout is reset first so the fade-in begins from
        // the 0.9 scale and the notice size.
        if (isShow == false)
        {
            ResetUIPopup();
            iTween.ValueTo(this.gameObject,
            iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "time", 0.6f,
                "easetype", "linear",
                "onupdate", "AnimPlay_ShowPopup",
                "oncomplete", "AnimEnd_ShowPopup",
                "oncompletetarget", this.gameObject
                ));
        }
    }
    void AnimPlay_ShowPopup(float value)
    {
        popup_canvas.alpha = value;
        noticePage_canvas.alpha = value;
        // Scale grows linearly from 0.9 to 1.0 with the tween value; at 0.5 it is 0.95.
        popup_rect.transform.localScale = new Vector3(0.9f + (value * (0.1f / 1.0f)), 0.9f + (value * (0.1f / 1.0f)), 1.0f);
    }
    void AnimEnd_ShowPopup()
    {
        ShowNoticePage();
        isShow = true;
    }

    /// <summary>
    /// 팝업 닫기 애니메이션
    /// </summary>
    void Anim_HidePopup()
    {
        if (isShow == true)
        {
            iTween.ValueTo(this.gameObject,
            iTween.Hash(
                "from", 1.0f,
                "to", 0.0f,
                "time", 0.6f,
                "easetype", "linear",
                "onupdate", "AnimPlay_HidePopup",
                "oncomplete", "AnimEnd_HidePopup",
                "oncompletetarget", this.gameObject
                ));
        }
    }

    void AnimPlay_HidePopup(float value)
    {
        popup_canvas.alpha = value;
        // Fades whichever page belongs to the current state; DOWNLOADING and FINISH both use the
        // download page.
        switch (state)
        {
            case STATE.NOTICE: noticePage_canvas.alpha = value; break;
            case STATE.DOWNLOADING: downloadPage_canvas.alpha = value; break;
            case STATE.FINISH: downloadPage_canvas.alpha = value; break;
        }
        popup_rect.transform.localScale = new Vector3(0.9f + (value * (0.1f / 1.0f)), 0.9f + (value * (0.1f / 1.0f)), 1.0f);
    }
    void AnimEnd_HidePopup()
    {
        // The state is not reset here, so after a hide it keeps its last value until the notice
        // page is shown again.
        ResetUIPopup();
        isShow = false;
    }

    /// <summary>
    /// 다운로드 화면으로 변경
    /// </summary>
    void Anim_ToDownloadPage()
    {
        // The OK button is hidden at once so it cannot be pressed again during the 0.6 second
        // transition.
        noticePage_button_ok.gameObject.SetActive(false);
        iTween.ValueTo(this.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 2.5f,
            "time", 0.6f,
            "easetype", "linear",
            "onupdate", "AnimPlay_ToDownloadPage",
            "oncomplete", "AnimEnd_ToDownloadPage",
            "oncompletetarget", this.gameObject
            ));
    }

    void AnimPlay_ToDownloadPage(float value)
    {
        if (value < 1.0f)
        {
            noticePage_canvas.alpha = 1.0f - value;
        }
        else if (value > 1.5f)
        {
            if (noticePage_canvas.alpha != 0.0f)
                noticePage_canvas.alpha = 0.0f;
            downloadPage_canvas.alpha = 1.0f - value;
            // Interpolates the popup from the notice size to the download size using (value −
            // 1.5), which reaches 1 at 2.5; at value 2.0 the size is halfway between the two
            // pages.
            float width = noticePage_rect.sizeDelta.x + ((downloadPage_rect.sizeDelta.x - noticePage_rect.sizeDelta.x) * (value - 1.5f));
            float height = noticePage_rect.sizeDelta.y + ((downloadPage_rect.sizeDelta.y - noticePage_rect.sizeDelta.y) * (value - 1.5f));
            popup_rect.sizeDelta = new Vector2(width, height);
            noticePage_canvas.alpha = value - 1.5f;
        }
        else
        {
            noticePage_rect.gameObject.SetActive(false);
        }
    }
    void AnimEnd_ToDownloadPage()
    {
        // ShowDownloadPage sets the final alphas, sizes and state, whatever the tween left behind.
        ShowDownloadPage();
    }

    /// <summary>
    /// 다운로드 완료 애니메이션
    /// </summary>
    void Anim_FinishDownload()
    {
        iTween.ValueTo(this.gameObject,
        iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", 0.6f,
            "easetype", "linear",
            "onupdate", "AnimPlay_FinishDownload",
            "oncomplete", "AnimEnd_FinishDownload",
            "oncompletetarget", this.gameObject
            ));
    }
    private void AnimPlay_FinishDownload(float value)
    {

    }
    void AnimEnd_FinishDownload()
    {
        // Only reached once the tween has completed, so OnFinishDownloadAnim fires 0.6 seconds
        // after PlayFinish.
        state = STATE.FINISH;
        isFinished = true;
        OnFinishDownloadAnim();
    }
    #endregion

}
