/*
 * Draws one player's jersey card: name, shirt number, quality stars, status, speciality, role
 * icons and a condition shade, and re-raises pointer events as UnityEvents. SetData fills every
 * widget from a PlayerData and ends by calling UpdateMode. UpdateMode shows either the role and
 * speciality tags or the morale tag and condition shade, depending on the stored mode.
 * isShowFullStatusIcon must be set before SetData, because SetData reads it only while choosing
 * the warning sprites. SwitchMode changes the mode later without re-reading the data.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JerseyPlayerUI : LongPressEventTrigger, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IDropHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // --> Setting สำหรับ Unity
    [SerializeField]
    private CanvasGroup canvas;
    [SerializeField]
    private RectTransform rect;

    [Header("Player details")]

    [SerializeField]
    private Mode mode;
    [SerializeField]
    private bool isCaptain;
    [SerializeField]
    private bool isWicketKeeper;
    /// <summary>
    /// Holds the player's condition as a fraction: a Condition of 75 is stored as 0.75. UpdateMode
    /// turns it into the shade's fill amount.
    /// </summary>
    [SerializeField]
    private float condition;

    [SerializeField]
    private TextMeshProUGUI playerNumberText;
    [SerializeField]
    private Image statusImage;
    [SerializeField]
    private Image specialityImage;
    [SerializeField]
    private Image moraleImage;
    [SerializeField]
    private TextMeshProUGUI nameText;

    [SerializeField]
    private Image roleImage;
    [SerializeField]
    private Image roleTrainingImage;

    [SerializeField]
    private RectTransform moraleTag;
    [SerializeField]
    private RectTransform specialityTag;
    [SerializeField]
    private RectTransform roleTag;
    [SerializeField]
    private RectTransform roleTrainingTag;
    [SerializeField]
    private RectTransform specialRoleTag_cpt;
    [SerializeField]
    private RectTransform specialRoleTag_wkt;

    [SerializeField]
    private QualityStarGroup quality;

    [Header("Jersey")]
    [SerializeField]
    private Image glowShirt;
    [SerializeField]
    private Image shadowShirt;
    [SerializeField]
    private Image conditionImg;
    [SerializeField]
    private Image jersey;
    [SerializeField]
    private Image tintImg;

    [Header("Sprites Ref")]
    [SerializeField]
    private UIRefStatus uiRefStatus;
    [SerializeField]
    private UIRefMoral uiRefMoral;
    [SerializeField]
    private UIRefSPEC uiRefSpec;
    [SerializeField]
    private UIRefRole uiRefRole;
    /// <summary>
    /// Selects the "2" variants of the warning and pre-warning icons. It takes effect only on the
    /// next SetData.
    /// </summary>
    [SerializeField]
    private bool isShowFullStatusIcon;

    [Header("Data")]
    [SerializeField]
    private PlayerData playerData;
    /// <summary>
    /// A jersey whose primary or secondary colour exactly equals one of these strings turns on the
    /// tint overlay. The comparison is case-sensitive, so an upper-case code would not match.
    /// </summary>
    private List<string> monoColorCode = new List<string>()
    {
        "#ffffff",
        "#929497",
        "#353535"
    };

    public enum Mode
    {
        ROLE_MODE,
        CONDITION_MODE,
    }

    /// <summary>
    /// These events are exposed through the properties below so other code can add listeners; the
    /// explicit pointer and drop handlers invoke them.
    /// </summary>
    private readonly UnityEvent onDropEvent = new UnityEvent();
    private readonly UnityEvent onMoveOver = new UnityEvent();
    private readonly UnityEvent onMoveOut = new UnityEvent();
    private readonly UnityEvent onClick = new UnityEvent();

    public Guid GetPlayerID() { return playerData.ID; }
    public PlayerData GetData() { return playerData; }
    /// <summary>
    /// The RectTransform is looked up on first use when the serialized reference is empty, then
    /// cached.
    /// </summary>
    public RectTransform GetRect()
    {
        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
        }

        return rect;
    }
    public void SettingShowing(bool isShowFullStatusIcon) { this.isShowFullStatusIcon = isShowFullStatusIcon; }
    public void SetGrow(bool enable)
    {
        glowShirt.gameObject.SetActive(enable);
    }
    public void SetData(PlayerData playerData)
    {
        this.playerData = playerData;

        // A null player is stored, so GetData returns null, but the widgets keep whatever the
        // previous player drew.
        if (playerData == null) { return; }

        nameText.text = PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12);
        playerNumberText.text = playerData.ShirtNumber.ToString();
        quality.SetQuality(playerData.CA);

        conditionImg.sprite = JerseyManager.inst.GetGrayJersey();
        // The shade image uses the gray jersey sprite. A Condition of 80 gives 0.8, so condition
        // mode fills 0.2 of the shade.
        condition = playerData.Condition / 100f;

        // The active club jersey is the same for every card, so all cards make the same tint
        // decision.
        ClubJerseyData _dataJersey = Singleton<UserManager>.Instance.ClubData.Jerseys[Singleton<UserManager>.Instance.ClubData.ActiveJersey];
        string _colorPrimary = _dataJersey.TeamPrimaryColor;
        string _colorSecond = _dataJersey.TeamSecondaryColer;
        bool _isMonoColor = monoColorCode.Contains(_colorPrimary) || monoColorCode.Contains(_colorSecond);

        tintImg.gameObject.SetActive(_isMonoColor);

        jersey.sprite = JerseyManager.inst.GetMainJersey();

        // set morale
        SetMorale(playerData.Morale);

        // สถา​นะผู้เล่น
        if (playerData.IsPlayerInjured)
        {
            statusImage.sprite = uiRefStatus.injuryIcon;
            statusImage.gameObject.SetActive(true);
        }
        else if (playerData.IsWarning())
        {
            if (isShowFullStatusIcon)
            {
                statusImage.sprite = uiRefStatus.warningIcon2;
            }
            else
            {
                statusImage.sprite = uiRefStatus.warningIcon;
            }

            statusImage.gameObject.SetActive(true);
        }
        else if (playerData.IsPreWaning())
        {
            if (isShowFullStatusIcon)
            {
                statusImage.sprite = uiRefStatus.preWarningIcon2;
            }
            else
            {
                statusImage.sprite = uiRefStatus.preWarningIcon;
            }

            statusImage.gameObject.SetActive(true);
        }
        else if (playerData.IsPlayerExhaust())
        {
            statusImage.sprite = uiRefStatus.exhaustIcon;
            statusImage.gameObject.SetActive(true);
        }
        else
        {
            statusImage.gameObject.SetActive(false);
        }

        // set spec
        SPEC spec = SPEC.NONE;
        Guid specGUID = Guid.Empty;

        // An owned speciality always wins. The one being trained is used only when none is owned
        // and IsTrainingSpeciality is true.
        if (playerData.SpecialityID != Guid.Empty)
        {
            specGUID = playerData.SpecialityID;
        }
        else if (playerData.CurrentSpecialityTraining != Guid.Empty && playerData.IsTrainingSpeciality)
        {
            specGUID = playerData.CurrentSpecialityTraining;
        }

        if (specGUID != Guid.Empty)
        {
            SpecialityData specData = Singleton<DataManager>.Instance.GetSpecialityByID(specGUID);
            spec = UIHelper.GetSPECFromSpecialtyString(specData.Name);
        }

        // The disabled-style icon is used only when the shown speciality comes from training. If
        // the player is training but has no training ID, spec stays NONE and the icon is hidden.
        SetSpec(spec, playerData.SpecialityID == Guid.Empty && playerData.IsTrainingSpeciality);

        // set roles
        ROLES roles = ROLES.NONE;

        if (!string.IsNullOrEmpty(playerData.Role))
        {
            // Enum.Parse is case-insensitive here, so "bt" gives ROLES.BT. Text that names no
            // ROLES member makes Enum.Parse throw ArgumentException.
            roles = (ROLES)Enum.Parse(typeof(ROLES), playerData.Role, true);
        }

        SetRoles(roles, playerData.IsTrainingRole);

        // refresh mode
        UpdateMode();
    }
    public void SetSpec(SPEC spec, bool isTraining)
    {
        // The icon is hidden for NONE and shown for every other value before the sprite is chosen.
        specialityImage.gameObject.SetActive(spec != SPEC.NONE);

        if (spec == SPEC.NONE) return;

        // Each speciality picks its "_disable" sprite while in training and its normal sprite
        // otherwise.
        switch (spec)
        {
            case SPEC.CATCHER:
                if (isTraining)
                {
                    specialityImage.sprite = uiRefSpec.iconCatcher_disable;
                }
                else
                {
                    specialityImage.sprite = uiRefSpec.iconCatcher;
                }
                break;
            case SPEC.FAST_BOWLER:
                if (isTraining)
                {
                    specialityImage.sprite = uiRefSpec.iconFastBowler_disable;
                }
                else
                {
                    specialityImage.sprite = uiRefSpec.iconFastBowler;
                }
                break;
            case SPEC.POWER_BATSMAN:
                if (isTraining)
                {
                    specialityImage.sprite = uiRefSpec.iconPowerBatsman_disable;
                }
                else
                {
                    specialityImage.sprite = uiRefSpec.iconPowerBatsman;
                }
                break;
            case SPEC.PRECISION_BATSMAN:
                if (isTraining)
                {
                    specialityImage.sprite = uiRefSpec.iconPrecisionBatsman_disable;
                }
                else
                {
                    specialityImage.sprite = uiRefSpec.iconPrecisionBatsman;
                }
                break;
            case SPEC.SPIN_BOWLER:
                if (isTraining)
                {
                    specialityImage.sprite = uiRefSpec.iconSpinBowler_disable;
                }
                else
                {
                    specialityImage.sprite = uiRefSpec.iconSpinBowler;
                }
                break;
            case SPEC.WICKETKEEPER:
                if (isTraining)
                {
                    specialityImage.sprite = uiRefSpec.iconWicketKeeper_disable;
                }
                else
                {
                    specialityImage.sprite = uiRefSpec.iconWicketKeeper;
                }
                break;
        }

    }
    public void SetRoles(ROLES roleBase, bool isTraining)
    {
        // The training tag is visible exactly when isTraining is true. The main role image below
        // is set whether or not the player is training.
        roleTrainingTag.gameObject.SetActive(isTraining);

        if (isTraining)
        {
            switch (roleBase)
            {
                case ROLES.NONE:
                    break;
                case ROLES.BT:
                    roleTrainingImage.sprite = uiRefRole.iconRoles_bt_training;
                    break;
                case ROLES.BL:
                    roleTrainingImage.sprite = uiRefRole.iconRoles_bl_training;
                    break;
                case ROLES.AR:
                    roleTrainingImage.sprite = uiRefRole.iconRoles_ar_training;
                    break;
            }
        }

        switch (roleBase)
        {
            case ROLES.NONE:
                break;
            case ROLES.BT:
                roleImage.sprite = uiRefRole.iconRoles_bt;
                break;
            case ROLES.BL:
                roleImage.sprite = uiRefRole.iconRoles_bl;
                break;
            case ROLES.AR:
                roleImage.sprite = uiRefRole.iconRoles_ar;
                break;
        }

    }

    public void SwitchMode(Mode mode)
    {
        // The new mode is applied at once to the tags already drawn; player data is not re-read.
        this.mode = mode;
        UpdateMode();
    }

    public void SetAlpha(float alpha)
    {
        canvas.alpha = alpha;
    }

    public void SetMaterial(Material mat)
    {
    }

    private void UpdateMode()
    {
        switch (mode)
        {
            // Captain and wicketkeeper tags follow the serialized flags, which SetData does not
            // change. A fill of 0 hides the condition shade.
            case Mode.ROLE_MODE:
                specialityTag.gameObject.SetActive(true);
                moraleTag.gameObject.SetActive(false);
                roleTag.gameObject.SetActive(true);

                // for substitute node
                specialRoleTag_cpt.gameObject.SetActive(isCaptain);
                specialRoleTag_wkt.gameObject.SetActive(isWicketKeeper);

                // set condition shadow
                conditionImg.fillAmount = 0f;
                break;
            case Mode.CONDITION_MODE:
                specialityTag.gameObject.SetActive(false);
                moraleTag.gameObject.SetActive(true);
                roleTag.gameObject.SetActive(false);

                // for substitute node
                specialRoleTag_cpt.gameObject.SetActive(false);
                specialRoleTag_wkt.gameObject.SetActive(false);

                // set condition shadow
                conditionImg.fillAmount = 1 - condition;
                break;
        }
    }

    private void SetMorale(int morale)
    {
        // Choosing and applying the sprite for a morale value is left to uiRefMoral.
        uiRefMoral.SetMoraleSprite(morale, moraleImage);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData data)
    {
        SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public UnityEvent OnDropEvent { get { return onDropEvent; } }
    public UnityEvent OnMoveOver { get { return onMoveOver; } }
    public UnityEvent OnMoveOut { get { return onMoveOut; } }
    public UnityEvent OnClick { get { return onClick; } }

    /// <summary>
    /// Each explicit pointer or drop handler only invokes its matching event; the pointer data is
    /// not passed on.
    /// </summary>
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        onMoveOver.Invoke();
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        onMoveOut.Invoke();
    }

    void IDropHandler.OnDrop(PointerEventData eventData)
    {
        onDropEvent.Invoke();
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        onClick.Invoke();
    }
}
