/*
 * Runs a promotion table panel. It keeps a three-value state (NONE, AVALABLE_TO_PROMOTE,
 * PROMOTING), passes it down to its slots, and shows one of three widgets: the player picker, the
 * start button or the progress button. Button clicks wired in Start either raise
 * OnStartPromote/OnCancelPromote for outside listeners or run an iTween chain that opens and
 * closes a cancel popup. Outside code feeds in progress, remaining time and cost, then calls
 * CanclePromote or FinishPromote to return to NONE. A backdrop message appears for 1.5 real-time
 * seconds after a finish, a cancel or a locked-slot notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PromotePlayerTable : MonoBehaviour
{
    [Header("Popup")]
    [SerializeField]
    private GameObject cancelPopup;
    [SerializeField]
    private Button cancelPromoteButton;
    [SerializeField]
    private Button backCancelPromoteButton;
    [SerializeField]
    private TextMeshProUGUI timePromoteText;
    [SerializeField]
    private Image timePromoteImage;
    [SerializeField]
    private GameObject backdropPopup;
    [SerializeField]
    private Text backdropText;
    [SerializeField]
    private CanvasGroup canvasCancelPopup;

    [Header("StartButton")]
    [SerializeField]
    private Button startPromoteButton;
    [SerializeField]
    private TextMeshProUGUI tokenText;
    [SerializeField]
    private TextMeshProUGUI cashText;

    [Header("SelectPlayer")]
    [SerializeField]
    private GameObject selectPlayer;

    [Header("PromotingTime")]
    [SerializeField]
    private Button promotingTimeButton;
    [SerializeField]
    private Image promotingTimeImage;
    [SerializeField]
    private TextMeshProUGUI promotingTimeText;

    [Header("Slot")]
    [SerializeField]
    public PromoteSlot[] PromoteSlots = new PromoteSlot[3];

    public event Action OnCancelPromote;
    public event Action OnStartPromote;
    [Header("For Check State")]
    [SerializeField]
    private STATE state;
    public enum STATE
    {
        NONE,
        AVALABLE_TO_PROMOTE,
        PROMOTING
    }

    void Start()
    {
        promotingTimeButton.onClick.AddListener(animToShowPopup);
        backCancelPromoteButton.onClick.AddListener(animToHideDetailPopup);
        cancelPromoteButton.onClick.AddListener(cancelPromote);
        startPromoteButton.onClick.AddListener(startPromote);
        // Starts hidden so the backdrop appears only through ShowbackdropPopup.
        backdropPopup.gameObject.SetActive(false);
    }

    public void CanclePromote()
    {
        ResetPageState();
        ShowBackDropCancelPromoting();
    }

    public void FinishPromote()
    {
        ResetPageState();
        ShowBackDropFinishPromoting();
    }

    public void FinishPromote(string name)
    {
        ResetPageState();
        ShowBackDropFinishPromoting(name);
    }

    /// <summary>
    /// Returns the table to NONE. Each slot is reset, which sends unlocked slots to CAN_DROP and
    /// locked ones to LOCK. The picker is then shown and the cancel popup plays its hide animation.
    /// </summary>
    private void ResetPageState()
    {
        state = STATE.NONE;
        if (state == STATE.NONE)
        {
            for (int i = 0; i < PromoteSlots.Length; i++)
            {
                PromoteSlots[i].Reset();
            }
            updateState();
            animToHideDetailPopup();
        }
    }

    public void StartPromote()
    {
        state = STATE.PROMOTING;
    }

    /// <summary>
    /// Both fill images take progress directly, so a 0..1 fraction is expected. TimeSpan's
    /// Days/Hours/Minutes/Seconds are components, not totals: 26h 3m 4s left prints "Ending in: 1d
    /// 2h 3m 4s". Widgets are not switched here.
    /// </summary>
    public void SetPromotingData(float progress, TimeSpan leftTime)
    {
        float newProgress = progress;
        state = STATE.PROMOTING;
        timePromoteImage.fillAmount = newProgress;   
        promotingTimeImage.fillAmount = newProgress;

        timePromoteText.text = string.Format("Your promoting will end\nin: {0}d {1}h {2}m {3}s", leftTime.Days, leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
        promotingTimeText.text = string.Format("Ending in: {0}d {1}h {2}m {3}s", leftTime.Days, leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
    }

    public void SetPayment(int token, decimal cash)
    {
        tokenText.text = token.ToString();
        cashText.text = cash.FormatNumberToMillions();
    }

    private void cancelPromote()
    {
        if(OnCancelPromote != null)
        {
            OnCancelPromote();
        }
    }

    /// <summary>
    /// OnStartPromote fires first, so a listener can move state to PROMOTING. Slots start promoting
    /// only if the state is PROMOTING after the listeners have run. Otherwise updateState just
    /// reapplies the current layout.
    /// </summary>
    private void startPromote()
    {
        if(OnStartPromote != null)
        {
            OnStartPromote();
        }

        if(state == STATE.PROMOTING)
        {
            for (int i = 0; i < PromoteSlots.Length; i++)
            {
                PromoteSlots[i].StartPromoting();
            }
        }
        updateState();
    }

    /// <summary>
    /// Entering PROMOTING also puts every slot into promoting mode. Leaving it only sets NONE and
    /// does not touch the slots.
    /// </summary>
    public void SetPromoting(bool isPromoting)
    {
        if (isPromoting)
        {
            state = STATE.PROMOTING;
            for (int i = 0; i < PromoteSlots.Length; i++)
            {
                PromoteSlots[i].StartPromoting();
            }
        }
        else
        {
            state = STATE.NONE;
        }
        updateState();   
    }

    public bool IsPromoting()
    {
        return state == STATE.PROMOTING;
    }

    /// <summary>
    /// Leaves a running promotion alone. Otherwise any slot holding a player gives
    /// AVALABLE_TO_PROMOTE. For example, slots in HAS_PLAYER, CAN_DROP and LOCK show the start
    /// button, while slots with no player show the picker.
    /// </summary>
    public void UpdateTable()
    {
        if (state != STATE.PROMOTING)
        {
            if (!AllSlotsAreBlank())
            {
                state = STATE.AVALABLE_TO_PROMOTE;
                updateState();
            }
            else
            {
                state = STATE.NONE;
                updateState();
            }
        }
    }

    /// <summary>
    /// Same recalculation as UpdateTable, but it also reports whether a promotion can start. While
    /// PROMOTING it returns false and changes nothing.
    /// </summary>
    public bool AvalableToPromote()
    {
        if(state != STATE.PROMOTING)
        {
            if (!AllSlotsAreBlank())
            {
                state = STATE.AVALABLE_TO_PROMOTE;
                updateState();
                return true;
            }
            else
            {
                state = STATE.NONE;
                updateState();
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// A slot counts only when its state is HAS_PLAYER. An empty array returns true.
    /// </summary>
    public bool AllSlotsAreBlank()
    {
        for (int i = 0; i < PromoteSlots.Length; i++)
        {
            if (PromoteSlots[i].HasPlayer())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Maps the state to exactly one visible widget among picker, start button and progress button.
    /// </summary>
    private void updateState()
    {
        switch (state)
        {
            case STATE.NONE:
                selectPlayer.SetActive(true);
                startPromoteButton.gameObject.SetActive(false);
                promotingTimeButton.gameObject.SetActive(false);
                break;
            case STATE.AVALABLE_TO_PROMOTE:
                selectPlayer.SetActive(false);
                startPromoteButton.gameObject.SetActive(true);
                promotingTimeButton.gameObject.SetActive(false);
                break;
            case STATE.PROMOTING:
                selectPlayer.SetActive(false);
                startPromoteButton.gameObject.SetActive(false);
                promotingTimeButton.gameObject.SetActive(true);
                break;
        }
    }


    //Start Anim
    //-------------------------------------
    void animToShowPopup()
    {
        // The popup is made invisible and reset to full scale. ScaleFrom then grows it from a
        // y-scale of 0.1 over 0.3s, and on completion iTween calls animToShowDetailPopup on this
        // object by name.
        setAlpha(0);
        cancelPopup.SetActive(true);
        cancelPopup.transform.localScale = new Vector3(1, 1, 1);
        iTween.ScaleFrom(cancelPopup, iTween.Hash("scale", new Vector3(1, 0.1f, 1), "easeType", iTween.EaseType.easeInSine, "time", 0.3f, "oncomplete", "animToShowDetailPopup", "oncompletetarget", gameObject));
    }

    void animToShowDetailPopup()
    {
        // Fades alpha from 0 to 1 over 0.3s through setAlpha, then showCancelPopup enables the
        // buttons. Renaming any method named in these hashes requires updating the strings.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.3f,
                "easetype", "linear" ,"onupdate", "setAlpha", "oncomplete", "showCancelPopup", "oncompletetarget", gameObject));

    }

    void animToHideDetailPopup()
    {
        // The buttons are hidden before the fade so they can't be clicked mid-animation. The chain
        // is fade out, then flatten in animToHidePopup, then deactivate in hideCancelPopup.
        setAlpha(1);
        cancelPromoteButton.gameObject.SetActive(false);
        backCancelPromoteButton.gameObject.SetActive(false);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.3f,
                "easetype", "linear", "onupdate", "setAlpha", "oncomplete", "animToHidePopup", "oncompletetarget", gameObject));

    }

    void animToHidePopup()
    {
        setAlpha(0);
        iTween.ScaleTo(cancelPopup, iTween.Hash("scale", new Vector3(1, 0.1f, 1), "easeType", iTween.EaseType.easeInSine, "time", 0.3f, "oncomplete", "hideCancelPopup", "oncompletetarget", gameObject));

    }

    public void setAlpha(float newAlpha)
    {
        // Public because iTween's onupdate invokes it by name with the tweened float.
        canvasCancelPopup.alpha = newAlpha;
    }

    void showCancelPopup()
    {
        setAlpha(1);
        cancelPromoteButton.gameObject.SetActive(true);
        backCancelPromoteButton.gameObject.SetActive(true);
    }

    void hideCancelPopup()
    {
        setAlpha(0);
        cancelPopup.SetActive(false);
    }
    //End Anim
    //--------------------------------

    public void ShowBackDropFinishPromoting(string name)
    {
        // The localized text serves as the format string, so any {0} in it receives the player
        // name.
        backdropText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText("Promoting finished"), name);
        print(backdropText.text);
        PlayShowBackDropPopup();
    }

    public void ShowBackDropFinishPromoting()
    {
        backdropText.text = "<Promoting finished>";
        PlayShowBackDropPopup();
    }

    public void ShowBackDropCancelPromoting()
    {
        backdropText.text = "You have cancelled promoting";
        PlayShowBackDropPopup();
    }

    public void ShowBackDropUnlockClubFame()
    {
        backdropText.text = "Please collect club fame to unlock this slot";
        PlayShowBackDropPopup();
    }

    public void PlayShowBackDropPopup()
    {
        // Each call starts a new coroutine on the same backdrop. Calls within 1.5s therefore share
        // it, and it hides 1.5s after the earliest of them.
        StartCoroutine(ShowbackdropPopup());
    }

    IEnumerator ShowbackdropPopup()
    {
        backdropPopup.gameObject.SetActive(true);
        // Real-time wait, so the message still closes when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1.5f);

        backdropPopup.gameObject.SetActive(false);
    }
}
