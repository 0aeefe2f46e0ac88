using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class help to deal which animation.
/// </summary>
public class AnimationHelper : MonoBehaviour
{
    /// <summary>
    /// The rect transform of animated.
    /// This a must. 
    /// For make the clip current position the animation will startup from.
    /// </summary>
    public RectTransform rect;

    /// <summary>
    /// On animator, should call animation "blank".
    /// </summary>
    public Animator animator;

    /// <summary>
    /// Never assigned or read here.
    /// </summary>
    private Animation anim;

    /// <summary>
    /// When finish play.
    /// </summary>
    public UnityEvent OnFinishEvent;

    /// <summary>
    /// When splash background onloading.
    /// </summary>
    public UnityEvent OnStartLoadNextSceneEvent;

    /// <summary>
    /// When start loading chunks from assetbundle.
    /// </summary>
    public UnityEvent OnStartLoadingAssetBundleEvent;

    /// <summary>
    /// When start Change to next logo to be shown.
    /// </summary>
    public UnityEvent OnStartChangingToNextLogoEvent;
    
    /// <summary>
    /// Make the current position clip for animation.
    /// Do this in play mode.
    /// </summary>
    public void MakeCurrentPositionClip()
    {
        AnimationClip clip = new AnimationClip();
        AnimationCurve curve;
        
        Keyframe keyFrameX = new Keyframe(0, rect.anchoredPosition.x);
        curve = new AnimationCurve(keyFrameX);
        clip.SetCurve(string.Empty, typeof(RectTransform), "anchoredPosition.x", curve);

        Keyframe keyFrameY = new Keyframe(0, rect.anchoredPosition.y);
        curve = new AnimationCurve(keyFrameY);
        clip.SetCurve(string.Empty, typeof(RectTransform), "anchoredPosition.y", curve);

        Keyframe pivotX = new Keyframe(0, rect.pivot.x);
        curve = new AnimationCurve(pivotX);
        clip.SetCurve(string.Empty, typeof(RectTransform), "pivot.x", curve);

        Keyframe pivotY = new Keyframe(0, rect.pivot.y);
        curve = new AnimationCurve(pivotY);
        clip.SetCurve(string.Empty, typeof(RectTransform), "pivot.y", curve);

        AnimatorOverrideController overrides = (AnimatorOverrideController)animator.runtimeAnimatorController;
        overrides["blank"] = clip;
        animator.runtimeAnimatorController = overrides;
    }
    
    /// <summary>
    /// These methods are meant as animation-event targets that forward to the matching inspector
    /// events.
    /// </summary>
    public void OnFinish()
    {
        if (OnFinishEvent != null)
        {
            OnFinishEvent.Invoke();
        }
    }
    
    public void OnStartLoadNextScene()
    {
        if (OnStartLoadNextSceneEvent != null)
        {
            OnStartLoadNextSceneEvent.Invoke();
        }
    }
    
    public void OnStartLoadingAssetBundle()
    {
        if (OnStartLoadingAssetBundleEvent != null)
        {
            OnStartLoadingAssetBundleEvent.Invoke();
        }
    }

    /// <summary>
    /// Invoked by animation loading_to_splash_screen at loading.
    /// </summary>
    public void OnStartChangingToNextLogo()
    {
        if (OnStartChangingToNextLogoEvent != null)
        {
            OnStartChangingToNextLogoEvent.Invoke();
        }
    }
}
