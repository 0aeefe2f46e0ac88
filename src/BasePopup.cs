/*
 * Shared show and hide behaviour for popups. Activate enables the object, shows the overlay, fires
 * the "show" trigger and sound, and wires the close button to UIManager despawning. It also
 * cancels a pending close and, when the menu and user data exist, records an analytics screen
 * visit. Deactivate fires "hide" and starts WaitAndClose, which disables the object once the
 * current clip's length has passed. popupActive guards both calls against repeats. A tap outside
 * the overlay's first child can also close the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasePopup : MonoBehaviour, IPointerDownHandler
{

    /// <summary>
    /// Set true in Activate and cleared only at the end of WaitAndClose, so it stays true through
    /// the hide animation.
    /// </summary>
    public bool popupActive { get; protected set; }
    [SerializeField]
    protected Animator AnimController;
    [SerializeField]
    private Image BlackOverlay;
    [SerializeField]
    protected Button closeButton;
    [SerializeField]
    private bool muteOpenCloseSound;

    [SerializeField]
    public bool isClickOverlayToclose = true;
    [HideInInspector]
    public bool isClose;

    private System.DateTime OpenTimeStamp;

    public void setOverlayVisible(bool show)
    {
        if (BlackOverlay != null)
        {
            if (show)
            {
                // show is always true inside this branch, so the overlay becomes black at 0.6
                // alpha.
                BlackOverlay.color = (show) ? new Color(0, 0, 0, 0.6f) : Color.clear;
            }
            BlackOverlay.enabled = show;
        }
    }

    public virtual void Activate()
    {
        if (popupActive)
        {

            Debug.LogError("BasePopup: trying to call Activate() again while popup is already active. This can cause unexpected behavior, popup name: " + gameObject.name);

            return;
        }

        popupActive = true;

        gameObject.SetActive(true);
        setOverlayVisible(true);

        AnimController.SetTrigger("show");
        if (!muteOpenCloseSound)
            SoundManager.Instance.Play("fade");

        if (closeButton != null)
        {
            // A listener is added on every Activate; Deactivate removes all listeners, so they do
            // not pile up across openings.
            closeButton.onClick.AddListener(() =>
            {
                isClose = true;
                UIManager.inst.DespawnPopup(gameObject.name);
            });
        }
        // Cancels a close that is still waiting, so it does not disable the popup after it has
        // been shown again.
        if (_closeRoutine != null)
        {
            StopCoroutine(_closeRoutine);
            _closeRoutine = null;
        }

        // The loader popup and popups opened before the menu or user data exist skip analytics,
        // and OpenTimeStamp is left unchanged for them.
        if (name == "LoaderPopup") return;

        if (TopMenu.Instance == null || TopMenu.Instance.Menu == null || Singleton<UserManager>.Instance == null || Singleton<UserManager>.Instance.UserData == null)
            return;

        OpenTimeStamp = System.DateTime.Now;
        AnalyticManager.Instance.ScreenVisit(name, TopMenu.Instance.Menu.CurrentPage);
    }


    void Update()
    {

    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isClickOverlayToclose)
            return;

        TutorialManager tmManager = TutorialManager.Instance;
        if (tmManager == null)
        {
            HideIfClickedOutside();
            return;
        }
        // While a tutorial is running, outside taps are ignored; with no TutorialManager they
        // always count.
        if (!tmManager.IsTutorialCompleted)
            return;
        HideIfClickedOutside();
    }
    void HideIfClickedOutside(){
        // Child 0 of the overlay is taken as the popup panel. The popup closes only if the left
        // button or touch is held, the panel is active, and the pointer is outside the panel's
        // rectangle.
        if (Input.GetMouseButton(0) && BlackOverlay.transform.GetChild(0).gameObject.activeSelf &&
            !RectTransformUtility.RectangleContainsScreenPoint(BlackOverlay.transform.GetChild(0).GetComponent<RectTransform>(),
            Input.mousePosition, Camera.main))
        {
            isClose = true;
            UIManager.inst.DespawnPopup(gameObject.name);
        }
    }

    public virtual void Deactivate()
    {
        if (!popupActive)
        {
            Debug.LogError("BasePopup: trying to call Deactivate() again while popup is already inactive. This can cause unexpected behavior, popup name: " + gameObject.name);
            return;
        }
        // Set as soon as closing starts; OnEnable resets it on the next show.
        isClose = true;

        AnimController.SetTrigger("hide");
        if (!muteOpenCloseSound)
            SoundManager.Instance.Play("fade");
        _closeRoutine = WaitAndClose();
        StartCoroutine(_closeRoutine);

        if (closeButton != null)
        {
            closeButton.onClick.RemoveAllListeners();
        }

        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.BroadcastFSMEvent("popup_closed");
        }
    }
    public void RemovePopupFromAllStacks()
    {
        UIManager.inst.RemovePopupFromAllStacks((RectTransform)transform);
    }
    /// <summary>
    /// Non-null while a close is pending; Activate stops it and sets it to null to cancel the
    /// close.
    /// </summary>
    System.Collections.IEnumerator _closeRoutine;
    protected System.Collections.IEnumerator WaitAndClose()
    {

        // Waits for the length of the clip playing on layer 0 when the wait starts.
        float time = AnimController.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        yield return new WaitForSeconds(time);

        // Checked after the wait, so a close cancelled by Activate leaves the popup visible.
        if (_closeRoutine != null)
        {
            gameObject.SetActive(false);
            popupActive = false;
            _closeRoutine = null;

            if (Singleton<UserManager>.Instance == null || Singleton<UserManager>.Instance.UserData == null)
                yield break;


            System.TimeSpan usageSpan = (System.DateTime.Now - OpenTimeStamp);
            Debug.Log("ClosePopup: { name: " + name + ", timeSpent: " + usageSpan + " }");
        }
    }

    private void OnEnable()
    {
        isClose = false;
    }
}
