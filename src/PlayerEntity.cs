/*
 * Shows one squad player's shirt, with its number, active club jersey, injury icon and glow, and
 * relays pointer enter, exit, click and drop to UnityEvents that other code subscribes to through
 * the read-only properties. During selection, visibility is driven by the CanvasGroup alpha, so
 * the shirt can vanish while staying active, whereas HidePlayerEntity deactivates and detaches it.
 * isHighlight records whether SetMaterial or SetDefaultMaterial ran last.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerEntity : LongPressEventTrigger, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler,
    IDropHandler {
    [SerializeField]
    private Text playerNumber;
    [SerializeField]
    private Image statusImage;
    [SerializeField]
    private Sprite warningIcon;
    [SerializeField]
    private Sprite yellowCardIcon;
    [SerializeField]
    private Sprite redCardIcon;
    [SerializeField]
    private Sprite injuryIcon;
    [SerializeField]
    private Image glowShirt;
    [SerializeField]
    private Image shadowShirt;
    [SerializeField]
    private CanvasGroup canvasShirt;
    private SetJerseyTemplate jersey;

    private readonly UnityEvent onDropEvent = new UnityEvent();

    private readonly UnityEvent onMoveOver = new UnityEvent();

    private readonly UnityEvent onMoveOut = new UnityEvent();

    private readonly UnityEvent onClick = new UnityEvent();

    private bool isHighlight = false;

    public UnityEvent OnDropEvent {
        get { return onDropEvent; }
    }

    public UnityEvent OnMoveOver {
        get { return onMoveOver; }
    }

    public UnityEvent OnMoveOut {
        get { return onMoveOut; }
    }

    public UnityEvent OnClick {
        get { return onClick; }
    }

    /// <summary>
    /// The jersey is read from the club's ActiveJersey index at call time, so the shirt matches the
    /// kit that is active when SetData runs.
    /// </summary>
    public void SetData(int playerNumber) {
        this.playerNumber.text = playerNumber.ToString();
        if (jersey == null) {
            jersey = GetComponent<SetJerseyTemplate>();
        }

        jersey.SetShirtPattern(Singleton<UserManager>.Instance.ClubData.Jerseys[Singleton<UserManager>.Instance
            .ClubData.ActiveJersey]);
    }

    public bool IsHighlightTutorial() {
        return isHighlight;
    }   
    
    /// <summary>
    /// Covers the Image on this object and on its active children; images activated later keep
    /// their old material.
    /// </summary>
    public void SetMaterial(Material mat) {
        Image[] matImageObjs = GetComponentsInChildren<Image>();
        foreach (Image matImageObj in matImageObjs) {
            matImageObj.material = mat;
        }
        isHighlight = true;
    }

    public void SetDefaultMaterial() {
        Image[] matImageObjs = GetComponentsInChildren<Image>();
        foreach (Image matImageObj in matImageObjs) {
            matImageObj.material = null;
        }
        isHighlight = false;
    }

    /// <summary>
    /// Starts from full opacity and tweens the alpha to 0 over 0.15 s, calling AnimateFadeCallback
    /// by name on each step; OnAnimateFadeFinish then snaps it back to 1, so the shirt ends fully
    /// visible.
    /// </summary>
    public void ShowPlayerEntity() {
        gameObject.SetActive(true);
        SetAlpha(1);
        iTween.ValueTo(gameObject, iTween.Hash("from", canvasShirt.alpha, "to", 0, "time", 0.15f, "easetype",
            iTween.EaseType.easeOutCubic, "onupdate", "AnimateFadeCallback", "onupdatetarget", gameObject,
            "oncomplete", "OnAnimateFadeFinish", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Public and named to match the strings passed to iTween in ShowPlayerEntity, so renaming
    /// either side breaks the tween callbacks.
    /// </summary>
    public void AnimateFadeCallback(float alpha) {
        SetAlpha(alpha);
    }

    public void OnAnimateFadeFinish() {
        SetAlpha(1);
    }

    public void SetAlpha(float alpha) {
        canvasShirt.alpha = alpha;
    }

    /// <summary>
    /// Alpha 0 hides the shirt but keeps it active, so it still receives pointer events;
    /// DropPlayerEntity restores it.
    /// </summary>
    public void SelectPlayerEntity() {
        SetAlpha(0);
    }

    public void DropPlayerEntity() {
        SetAlpha(1);
    }

    /// <summary>
    /// Detaching also removes it from whatever parent slot held it, so that parent's childCount
    /// drops.
    /// </summary>
    public void HidePlayerEntity() {
        gameObject.SetActive(false);
        transform.SetParent(null);
    }

    public void SetInjury(bool injured) {
        if (injured) {
            statusImage.enabled = true;
            statusImage.sprite = injuryIcon;
        } else {
            statusImage.enabled = false;
        }
    }

    public bool isSpecial { get; private set; }

    /// <summary>
    /// Always clears isSpecial; use the two-argument form to keep it set.
    /// </summary>
    public void SetEnableGlow(bool isGlow) {
        SetEnableGlow(isGlow, false);
    }

    /// <summary>
    /// Glow and shadow are shown one at a time: true shows the glow and hides the shadow, false
    /// does the reverse.
    /// </summary>
    public void SetEnableGlow(bool isGlow, bool special) {
        glowShirt.enabled = isGlow;
        shadowShirt.enabled = !isGlow;
        isSpecial = special;
    }

    /*IPointerEnterHandler*/
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
        onMoveOver.Invoke();
    }

    /*IPointerExitHandler*/
    void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
        onMoveOut.Invoke();
    }

    /*IDropHandler*/
    void IDropHandler.OnDrop(PointerEventData eventData) {
        onDropEvent.Invoke();
    }

    /*IPointerClickHandler*/
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
        onClick.Invoke();
    }
}
