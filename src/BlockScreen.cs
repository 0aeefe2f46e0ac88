/*
 * Gives a full-screen canvas group one static access point and fades its alpha with iTween. Awake
 * stores the most recent instance. FadeIn and FadeOut turn the canvas on, tween alpha through
 * SetAlpha, and finish by calling ActiveOn or ActiveOff, which set the final state.
 */
using UnityEngine;

public class BlockScreen : MonoBehaviour
{
    public enum AnimeType
    {
        FadeIn = 0,
        FadeOUT,
    };

    [SerializeField]
    private CanvasGroup canvas;
    private static BlockScreen instance;

    public static BlockScreen Instance
    {
        get
        {
            return instance;
        }
    }


    void Awake()
    {
        // Whichever BlockScreen runs Awake last becomes the instance, and nothing clears it when
        // that object is destroyed.
        instance = this;
    }

    public void SetActive(bool isActive)
    {
        canvas.gameObject.SetActive(isActive);
    }
    /// <summary>
    /// The only caller of this private method is iTween, which finds it by its name string at the
    /// end of FadeOut.
    /// </summary>
    private void ActiveOff()
    {
        canvas.gameObject.SetActive(false);
        canvas.alpha = 0;
    }
    private void ActiveOn()
    {
        canvas.gameObject.SetActive(true);
        canvas.alpha = 1;
    }
    public void FadeIn(float time)
    {
        SetActive(true);
        // iTween calls SetAlpha and the completion method by name on this game object, so renaming
        // either method breaks the fade.
        iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f,
           "time", time, "easetype", "linear", "onupdate", "SetAlpha",
           "oncomplete", "ActiveOn",
           "oncompletetarget", base.gameObject));
    }
    public void FadeOut(float time)
    {
        SetActive(true);
        iTween.ValueTo(base.gameObject, iTween.Hash("from", 1f, "to", 0f,
           "time", time, "easetype", "linear", "onupdate", "SetAlpha",
           "oncomplete", "ActiveOff",
           "oncompletetarget", base.gameObject));
    }
    public void SetAlpha(float newAlpha)
    {
        canvas.alpha = newAlpha;
    }

}
