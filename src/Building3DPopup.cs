/*
 * Drives a building detail popup. Setters fill the header and current-level texts, and reward
 * helpers format one reward line and choose which item groups are visible. A pair of chained
 * iTween sequences opens and closes a speed-up confirmation panel, and OnEnable resets the state
 * flags and level bounds each time the popup appears. The animation steps call each other by
 * method name through iTween's oncomplete and onupdate parameters, so renaming any step breaks the
 * chain without a compile error.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using App02;

public class Building3DPopup : MonoBehaviour
{
    [Header("Header")]
    [SerializeField] TextMeshProUGUI tx_title;
    [SerializeField] TextMeshProUGUI tx_currentLv;
    [SerializeField] TextMeshProUGUI tx_currentLv_name;
    [SerializeField] TextMeshProUGUI tx_nextLv;
    [SerializeField] TextMeshProUGUI tx_nextLv_name;
    [SerializeField] GameObject subtitle_currentLvGroup;
    [SerializeField] GameObject subtitle_nextLvGroup;
    [SerializeField] GameObject icon_underconstruction;

    [Header("StateGroup")]
    [SerializeField] GameObject currentLvGroup;
    [SerializeField] GameObject nextLvGroup;
    [SerializeField] GameObject underConstructionGroup;

    [Header("CurrentLv Group")]
    [SerializeField] TextMeshProUGUI tx_currentLv_detail;
    [SerializeField] TextMeshProUGUI tx_currentLv_detailPicture;
    [SerializeField] TextMeshProUGUI tx_currentLv_giveitems;
    [SerializeField] Image bar_currentLv_giveitems;
    [SerializeField] Button bt_currentLv_upgrade;
    [SerializeField] GameObject currentLv_itemsGroup;
    [SerializeField] GameObject currentLv_itemsBarGroup;
    [SerializeField] GameObject currentLv_buttonGroup;
    [SerializeField] GameObject currentLv_nobuttonGroup;
    [SerializeField] GameObject currentLv_buildingDetailGroup;
    [SerializeField] GameObject currentLv_buildingDetailPictureGroup;
    [SerializeField] Image img_currentLv;

    [Header("NextLv Group")]
    [SerializeField] TextMeshProUGUI tx_nextLv_detail;
    [SerializeField] TextMeshProUGUI tx_nextLv_building;
    [SerializeField] TextMeshProUGUI tx_nextLv_timebuilding;
    [SerializeField] TextMeshProUGUI tx_nextLv_requireLv;
    [SerializeField] TextMeshProUGUI tx_nextLv_price;
    [SerializeField] Image img_nextLv;
    [SerializeField] Button bt_nextLv_cancel;
    [SerializeField] Button bt_nextLv_buy;
    [SerializeField] Button bt_nextLv_back;

    [Header("Underconstruction Group")]
    [SerializeField] TextMeshProUGUI tx_construct_detail;
    [SerializeField] TextMeshProUGUI tx_construct_timebuilding;
    [SerializeField] TextMeshProUGUI tx_construct_speedupPrice;
    [SerializeField] Image bar_construct_time;
    [SerializeField] Button bt_construct_speedup;

    [Header("Popup Group")]
    [SerializeField] GameObject confirmSpeedUp_PopupGroup;
    [SerializeField] GameObject cancleBuilding_PopupGroup;

    [Header("ConfirmSpeedUp Popup")]
    [SerializeField] TextMeshProUGUI tx_confirmSpeedUpPopup;
    [SerializeField] Button bt_confirmSpeedUpPopup_cancel;
    [SerializeField] Button bt_confirmSpeedUpPopup_confirm;
    [SerializeField] CanvasGroup canvas_confirmSpeedUpPopup;


    [Header("Data")]
    [SerializeField] FacilityType facilityType;
    [SerializeField] BuildingTab buildingTab;
    [SerializeField] BuildingArea2D buildingArea;
    [SerializeField] bool nextLV_isLock;
    [SerializeField] int maxLV;
    [SerializeField] int minLV;
    [Header("TimeUpdate")]
    [SerializeField] DateTime time_building;
    [SerializeField] DateTime time_getItems;

    [Header("Popup STATE")]
    [SerializeField] STATE state;
    [Header("For Check Value")]
    [SerializeField] bool isUnderConstruction;
    [SerializeField] bool currentLV_isMax;
    [SerializeField] bool nextLV_isMax;
    [SerializeField] DateTime completionDate;

    int totalDays;

    private float price;
    private DateTime startConstructDateRapid;
    private DateTime rewardCompleteDate;
    private int rewardCycleDay;
    Action UpdateGround;
    RectTransform currentLv_itemsGroup_rect;
    /// <summary>
    /// Names the three state groups the popup can present; OnEnable returns the state to
    /// CURRENT_LV.
    /// </summary>
    public enum STATE
    {
        CURRENT_LV,
        NEXT_LV,
        UNDER_CONSTRUCTION,
    }
    /// <summary>
    /// In these templates {0} takes a count, level or cash amount and {1} a number of days;
    /// string.Format fills them in the helpers below.
    /// </summary>
    string str_require_least_lv = "Require every facility to be at least level {0}";
    string str_reward_HealthPacks = "{0} new Health packs available in {1} days.";
    string str_reward_RestPacks = "{0} new Rest packs available in {1} days.";
    string str_reward_CashPerFans = "This level will give {0} extra cash/fans when you have a match and be home team.";
    string str_reward_Players = "{0} new players available in {1} days.";
    string str_require_at_leastLV = "Require every facility to be at least level {0}";
    void Start()
    {
    }

    /// <summary>
    /// Runs on every activation, so flags from an earlier opening do not carry over; maxLV and
    /// minLV restart at 1 and 0.
    /// </summary>
    private void OnEnable()
    {
        
        isUnderConstruction = false;
        currentLV_isMax = false;
        nextLV_isMax = false;
        state = STATE.CURRENT_LV;
        maxLV = 1;
        minLV = 0;
    }

    void CancleBuilding()
    {
    }

    /// <summary>
    /// Only the first callback is kept. Later calls are ignored while one is stored.
    /// </summary>
    public void SetupUpdateGround(Action callBack)
    {
        if (UpdateGround == null)
        {
            UpdateGround = callBack;
        }
    }

    /// <summary>
    /// Entry point for the show sequence, which ends in AnimEnd_ShowBuySpeedup.
    /// </summary>
    private void show_ConfirmSpeedUpPopup()
    {
        Anim_ShowBuySpeedup();
    }

    /// <summary>
    /// Entry point for the hide sequence, which ends in AnimEnd_HideBuySpeedup.
    /// </summary>
    private void hide_ConfirmSpeedUpPopup()
    {
        Anim_HideBuySpeedup();
    }

    public void SetBuildingArea(BuildingArea2D buildingArea)
    {
        this.buildingArea = buildingArea;
    }


    private void SetRequireMinLv(int minLV)
    {
        // For example, 3 produces the level-3 requirement sentence in the next-level group.
        tx_nextLv_requireLv.text = string.Format(str_require_at_leastLV, minLV);
    }


    private void UpdateCurrentLV_ItemsBar(float current, float end)
    {
        // The fill is progress divided by goal: current 3 and end 6 give 0.5.
        bar_currentLv_giveitems.fillAmount = current / end;
    }

    private void currentLVGiveHealthPacks(int numReward, int days)
    {
        tx_currentLv_giveitems.text = string.Format(str_reward_HealthPacks, numReward, days);
        // The reward line and its bar appear only for a positive count. With zero, the text is
        // still set but stays hidden.
        currentLv_itemsGroup.SetActive(numReward > 0);
        currentLv_itemsBarGroup.SetActive(numReward > 0);
    }

    private void currentLVGiveRestPacks(int numReward, int days)
    {
        tx_currentLv_giveitems.text = string.Format(str_reward_RestPacks, numReward, days);
        currentLv_itemsGroup.SetActive(numReward > 0);
        currentLv_itemsBarGroup.SetActive(numReward > 0);
    }

    private void currentLVGiveCashPerFans(double extracash)
    {
        tx_currentLv_giveitems.text = string.Format(str_reward_CashPerFans, extracash);
        // The cash reward has no day cycle, so its bar stays hidden even when the text is shown.
        currentLv_itemsGroup.SetActive(extracash > 0);
        currentLv_itemsBarGroup.SetActive(false);
    }

    private void currentLVGivePlayers(int numReward, int days)
    {
        tx_currentLv_giveitems.text = string.Format(str_reward_Players, numReward, days);
        currentLv_itemsGroup.SetActive(numReward > 0);
        // A players reward shows text but never a progress bar.
        currentLv_itemsBarGroup.SetActive(false);
    }

    /// <summary>
    /// Hides both groups and leaves the previous text in place.
    /// </summary>
    private void currentLVDontGiveAnyThing()
    {
        currentLv_itemsGroup.SetActive(false);
        currentLv_itemsBarGroup.SetActive(false);
    }

    public void SetTitleBuilding(string buildingName)
    {
        tx_title.text = buildingName;
    }

    public void SetDetailCurrentLV(int lv, string lvName, string detail)
    {
        // At max level the number is replaced by "MAX", so currentLV_isMax must be set before this
        // call.
        if (currentLV_isMax)
        {
            tx_currentLv.text = "MAX";
        } 
        else
        {
            tx_currentLv.text = lv.ToString();
        }
        tx_currentLv_name.text = lvName;
        tx_currentLv_detail.text = detail;
        // The same detail goes to both the plain and the picture layouts, so either group can be
        // shown.
        tx_currentLv_detailPicture.text = detail;
    }

    public void Anim_ShowBuySpeedup()
    {
        // Starts transparent with the buttons hidden, so nothing can be pressed mid-animation.
        setAlpha(0f);
        bt_confirmSpeedUpPopup_cancel.gameObject.SetActive(false);
        bt_confirmSpeedUpPopup_confirm.gameObject.SetActive(false);
        confirmSpeedUp_PopupGroup.SetActive(true);
        // ScaleFrom snaps y to 0.1 and grows it back to the current scale over 0.3 seconds. It
        // then calls animToShowDetailBuySpeedup on this object.
        iTween.ScaleFrom(confirmSpeedUp_PopupGroup.gameObject, iTween.Hash(
        "scale", new Vector3(1f, 0.1f, 1f),
        "easeType", iTween.EaseType.easeInSine,
        "time", 0.3f,
        "oncomplete", "animToShowDetailBuySpeedup",
        "oncompletetarget", this.gameObject));
    }

    void animToShowDetailBuySpeedup()
    {
        // Fades the canvas group from 0 to 1 over 0.3 seconds, passing each value to setAlpha, and
        // then calls AnimEnd_ShowBuySpeedup.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 0.3f,
            "easetype", "linear",
            "onupdate", "setAlpha",
            "oncomplete", "AnimEnd_ShowBuySpeedup",
            "oncompletetarget", this.gameObject));
    }

    public void AnimEnd_ShowBuySpeedup()
    {
        bt_confirmSpeedUpPopup_cancel.gameObject.SetActive(true);
        bt_confirmSpeedUpPopup_confirm.gameObject.SetActive(true);
        // Restores full scale explicitly once the buttons are back.
        confirmSpeedUp_PopupGroup.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void Anim_HideBuySpeedup()
    {
        // Starts fully opaque with the buttons hidden before fading out.
        setAlpha(1f);
        bt_confirmSpeedUpPopup_cancel.gameObject.SetActive(false);
        bt_confirmSpeedUpPopup_confirm.gameObject.SetActive(false);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.3f,
            "easetype", "linear",
            "onupdate", "setAlpha",
            "oncomplete", "animToHideDetailBuySpeedup",
            "oncompletetarget", this.gameObject));
    }

    void animToHideDetailBuySpeedup()
    {
        // Alpha is forced to 0 before the panel is squashed to a y scale of 0.1 over 0.3 seconds.
        setAlpha(0f);
        iTween.ScaleTo(confirmSpeedUp_PopupGroup.gameObject, iTween.Hash(
        "scale", new Vector3(1f, 0.1f, 1f),
        "easeType", iTween.EaseType.easeInSine,
        "time", 0.3f,
        "oncomplete", "AnimEnd_HideBuySpeedup",
        "oncompletetarget", this.gameObject));
    }

    public void AnimEnd_HideBuySpeedup()
    {
        // Deactivates the panel and then restores full scale, so the next ScaleFrom starts from 1.
        confirmSpeedUp_PopupGroup.SetActive(false);
        confirmSpeedUp_PopupGroup.transform.localScale = new Vector3(1f, 1f, 1f);
    }


    public void setAlpha(float newAlpha)
    {
        // Receives each tween value from 0 to 1 and applies it to the whole confirmation panel.
        canvas_confirmSpeedUpPopup.alpha = newAlpha;
    }
}
