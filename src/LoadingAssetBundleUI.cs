/*
 * Fades a full-screen CanvasGroup for the asset-bundle loading screen and hooks the popup's
 * download events. Start fades the canvas from opaque to clear and subscribes to the popup's start
 * and finish events, which only print here. FadeOut animates the opposite way.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAssetBundleUI : MonoBehaviour {
	[SerializeField] private LoadingAssetBundlePopup loadingAssetBundlePopup;
    [SerializeField] private CanvasGroup fade_canvas;


    public LoadingAssetBundleUI()
    {
    }

	// Use this for initialization
	void Start () {
        FadeIn();
        // These handlers are added once in Start and stay attached to the popup.
        loadingAssetBundlePopup.OnStartDownload += OnStartDownload;
        loadingAssetBundlePopup.OnFinishDownloadAnim += OnFinishDownloadAnim;
	}

    public LoadingAssetBundlePopup LoadingAssetBundlePopup
    {
        get {
            return loadingAssetBundlePopup;
        }
    }

    void OnStartDownload()
    {
        print("OnStartDownload");
    }

    void OnFinishDownloadAnim()
    {
        print("OnFinishDownloadAnim");
    }

    public void FadeIn()
    {
        Anim_FadeIn();
    }

    public void FadeOut()
    {
        Anim_FadeOut();
    }

    private void Anim_FadeIn()
    {
        // Forces the starting alpha first so the tween begins from opaque even if a fade was in
        // progress.
        fade_canvas.alpha = 1;
        // iTween calls the update and completion methods by their string names on this GameObject,
        // so renaming them breaks the fade. Each call animates for 0.4 seconds linearly.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .4f, "easetype", "linear", "onupdate", "AnimPlay_FadeIn", "oncomplete", "AnimEnd_FadeIn", "oncompletetarget", gameObject));
    }

    void AnimPlay_FadeIn(float value)
    {
        fade_canvas.alpha = value;
    }

    void AnimEnd_FadeIn()
    {
       // Sets the end value exactly in case the last update stopped short of it.
       fade_canvas.alpha = 0;
    }

    private void Anim_FadeOut()
    {
        fade_canvas.alpha = 0;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .4f, "easetype", "linear", "onupdate", "AnimPlay_FadeOut", "oncomplete", "AnimEnd_FadeOut", "oncompletetarget", gameObject));
    }

    void AnimPlay_FadeOut(float value)
    {
        fade_canvas.alpha = value;
    }

    void AnimEnd_FadeOut()
    {
        fade_canvas.alpha = 1;
    }
}
