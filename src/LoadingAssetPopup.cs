/*
 * Controls a simple loading overlay with a fill bar, a status line and a rotating quote line, and
 * fades the whole overlay through a CanvasGroup. Status text can be set raw through ShowStatusText
 * or from a localization key through SetStatus. The quote line stays hidden until the first
 * ShowNextQuote call. The fades use iTween callbacks named by string.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAssetPopup : MonoBehaviour
{
    [SerializeField] CanvasGroup canvas;
    [SerializeField] Image logo;
    [SerializeField] Image bar;
    [SerializeField] Text statustext;
    [SerializeField] Text quote;

    [SerializeField] float fakeValue;
    string[] statusQuotes = { "Start your manager career today!", "Build your cricket team.", "Compete against managers on daily cup.", "Lead your team to the top!" };
    int currentQuoteIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        // The quote stays hidden until ShowNextQuote first turns it on.
        quote.gameObject.SetActive(false);
        statustext.text = "Please wait a moment...";
    }

    public void ShowStatusText(string text)
    {
        statustext.text = text ;
    }

    public void ShowNextQuote()
    {
        if (quote.gameObject.activeSelf == false)
            quote.gameObject.SetActive(true);
        // Cycles through the four entries in order: after index 3 the modulo wraps back to 0.
        quote.text = statusQuotes[currentQuoteIndex];
        currentQuoteIndex++;
        currentQuoteIndex %= statusQuotes.Length;
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    void FakeLoading()
    {
        // Wraps to 0 on reaching 1, so the bar loops every 100 calls.
        fakeValue += 0.01f;
        if (fakeValue >= 1.0f)
            fakeValue = 0.0f;
        SetProgress(fakeValue);
    }

    public void SetProgress(float value)
    {
        bar.fillAmount = value;
    }

    #region Tweener
    /// <summary>
    /// Each fade ends by snapping the alpha to its exact end value, which removes any small
    /// leftover from the last update step.
    /// </summary>
    public void Anim_Fade(bool isFadeIn, float time = 0.6f)
    {
        if (isFadeIn == false)
        {
            iTween.ValueTo(this.gameObject,
            iTween.Hash(
                "from", 1.0f,
                "to", 0.0f,
                "time", time,
                "easetype", "linear",
                "onupdate", "AnimPlay_Fade",
                "oncomplete", "AnimEnd_FadeOut",
                "oncompletetarget", this.gameObject
                ));
        }
        else
        {
            iTween.ValueTo(this.gameObject,
            iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "time", time,
                "easetype", "linear",
                "onupdate", "AnimPlay_Fade",
                "oncomplete", "AnimEnd_FadeIn",
                "oncompletetarget", this.gameObject
                ));
        }
    }

    void AnimPlay_Fade(float value)
    {
        canvas.alpha = value;
    }
    void AnimEnd_FadeIn()
    {
        canvas.alpha = 1.0f;
    }
    void AnimEnd_FadeOut()
    {
        canvas.alpha = 0.0f;
    }
    #endregion

    public void SetStatus(string key)
    {
        LocalizeUtil.Localize(statustext, key);
    }
}
