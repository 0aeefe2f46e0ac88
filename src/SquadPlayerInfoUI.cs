/*
 * Shows one squad player's details in a popup next to that player's marker and places it inside a
 * bounding area. OpenAndSetData stores the marker's RectTransform and world position and fills the
 * tags, colors, texts and icons from PlayerData through SetSpec, SetRoles, SetConditionColor and
 * SetMorale. It then calls UpdatePosition to pick a side for the panel and its arrow, and
 * activates the object last. Start fills the fixed labels from the LocalizationManager singleton.
 * FixedUpdate draws debug lines for the measured rects.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SquadPlayerInfoUI : MonoBehaviour
{
    [SerializeField] private Vector2 playerPos;
    /// <summary>
    /// The captain tag follows this serialized flag, not the PlayerData passed to OpenAndSetData.
    /// </summary>
    [SerializeField] private bool isCapton;
    [SerializeField] private bool isWicketKeeper;

    [Header("Setting")]
    [SerializeField] private Color bgNormalColor;
    [SerializeField] private Color bgInjeriesColor;
    [SerializeField] private Color textNormalColor;
    [SerializeField] private Color textInjeriesColor;

    [Header("Position")]
    [SerializeField] private RectTransform area;
    [SerializeField] private RectTransform infoRect;
    [SerializeField] private RectTransform playerRect;
    [SerializeField] private RectTransform arrowDirectionRect;

    [Header("UI")]
    [SerializeField] private Image bgGroundImage;
    [SerializeField] private Image arrowDirectionImage;
    [SerializeField] private TextMeshProUGUI numberText;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private RectTransform cptTag;
    [SerializeField] private RectTransform wktTag;
    [SerializeField] private QualityStarGroup quality;
    [SerializeField] private TextMeshProUGUI roleNameText;
    [SerializeField] private Image roleIcon;
    [SerializeField] private RectTransform trainingRoleGroup;
    [SerializeField] private Image specIcon;
    [SerializeField] private RectTransform specGroup;
    [SerializeField] private TextMeshProUGUI conditionValue;
    [SerializeField] private Image moraleIcon;
    [SerializeField] private TextMeshProUGUI moraleValue;

    [Header("UI Ref")]
    [SerializeField] private UIRefMoral uiRefMoral;
    [SerializeField] private UIRefSPEC uiRefSpec;
    [SerializeField] private UIRefRole uiRefRole;
    /// <summary>
    /// SetConditionColor reads indexes 0 to 4, from best condition (80–100) to worst (0–20), so
    /// this needs at least five entries.
    /// </summary>
    [SerializeField] private Color[] conditionColors;

    [Header("Localize")]
    [SerializeField] private TextMeshProUGUI roleText;
    [SerializeField] private TextMeshProUGUI specText;
    [SerializeField] private TextMeshProUGUI conditionText;
    [SerializeField] private TextMeshProUGUI moraleText;

    /// <summary>
    /// Everything below is rewritten by UpdatePosition or FixedUpdate; it is serialized so the last
    /// layout measurements can be inspected.
    /// </summary>
    [Header("Check")]
    [SerializeField] private Vector3[] area_corners;
    [SerializeField] private Vector3[] info_corners;
    [SerializeField] private Rect area_rect;
    [SerializeField] private Rect info_rect;
    [SerializeField] private Rect player_rect;
    /// <summary>
    /// Free space, in world units, between the player marker and each edge of area.
    /// </summary>
    [SerializeField] private float dTop;
    [SerializeField] private float dLeft;
    [SerializeField] private float dRight;
    [SerializeField] private float dDown;
    /// <summary>
    /// Whether the info panel fits on that side of the marker, as judged by UpdatePosition.
    /// </summary>
    [SerializeField] private bool isCanStayInTop;
    [SerializeField] private bool isCanStayInLeft;
    [SerializeField] private bool isCanStayInRight;
    [SerializeField] private bool isCanStayInDown;
    [SerializeField] private Vector2 areaSize;
    [SerializeField] private Vector2 infoSize;
    [SerializeField] private Vector2 arrowSize;
    [SerializeField] private Vector2 playerSize;

    private void Start()
    {
        // Start runs once, so these labels are read once.
        roleText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.roles);
        specText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.specialty);
        conditionText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.condition);
        moraleText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.morale);
    }

    /// <summary>
    /// This method returns true if the GameObject associated with this behaviour is itself active; false otherwise.
    /// </summary>
    /// <returns>Returns true if the GameObject associated with this behaviour is itself active; false otherwise.</returns>
    public bool isOpen()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Closes the object associated with this component.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the Player Info window and sets the player data.
    /// </summary>
    /// <param name="playerData">The player data to be displayed.</param>
    /// <param name="playerRect">The RectTransform of the player in the squad.</param>
    public void OpenAndSetData(PlayerData playerData, RectTransform playerRect)
    {
        // Kept for UpdatePosition and FixedUpdate, which both measure the marker's world rect.
        this.playerRect = playerRect;
        // World position of the marker, which UpdatePosition measures against the position of
        // area's world rect.
        playerPos = playerRect.gameObject.transform.position;

        //Setting all data
        cptTag.gameObject.SetActive(isCapton);
        // Unlike the captain tag, the wicketkeeper tag comes from the player data.
        wktTag.gameObject.SetActive(playerData.IsWicketKeeper());
        // The arrow takes the background color so that it reads as part of the panel.
        if (playerData.IsPlayerInjured)
        {
            bgGroundImage.color = bgInjeriesColor;
            arrowDirectionImage.color = bgInjeriesColor;
        }
        else
        {
            bgGroundImage.color = bgNormalColor;
            arrowDirectionImage.color = bgNormalColor;
        }

        numberText.text = playerData.ShirtNumber.ToString();
        nameText.text = PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12);

        quality.SetQuality(playerData.CA);
        // The cast truncates, so a condition of 87.9 shows as 87%.
        conditionValue.text = string.Format("{0}%", (int)playerData.Condition);

        // An assigned speciality wins. A speciality in training is used only when none is assigned
        // and IsTrainingSpeciality is true. Otherwise spec stays NONE and SetSpec hides the icon.
        SPEC spec = SPEC.NONE;
        Guid specID = Guid.Empty;
        if (playerData.SpecialityID != Guid.Empty)
        {
            specID = playerData.SpecialityID;
        }
        else if (playerData.CurrentSpecialityTraining != Guid.Empty && playerData.IsTrainingSpeciality)
        {
            specID = playerData.CurrentSpecialityTraining;
        }

        if (specID != Guid.Empty)
        {
            SpecialityData specialityData = Singleton<DataManager>.Instance.GetSpecialityByID(specID);
            // The enum value is resolved from the speciality's Name string.
            spec = UIHelper.GetSPECFromSpecialtyString(specialityData.Name);
        }
        // The disabled icon is only chosen when the speciality in training was picked above.
        SetSpec(spec, playerData.SpecialityID == Guid.Empty && playerData.IsTrainingSpeciality);

        ROLES roles = ROLES.NONE;
        if (!string.IsNullOrEmpty(playerData.Role))
        {
            // The parse ignores case. A role string that matches no ROLES member makes Enum.Parse
            // throw, which ends the method before the popup is positioned or shown.
            roles = (ROLES)Enum.Parse(typeof(ROLES), playerData.Role, true);
        }
        // The training-role group follows IsTrainingRole regardless of which role was parsed.
        SetRoles(roles, playerData.IsTrainingRole);

        SetConditionColor(playerData.Condition);
        SetMorale(playerData.Morale);

        // Positioning happens before activation, so the popup first appears at its new place.
        UpdatePosition();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The icon's active state is set before the early return, so NONE hides the icon left from a
    /// previous player. Every other value picks the normal or _disable sprite for that speciality
    /// from uiRefSpec.
    /// </summary>
    public void SetSpec(SPEC spec, bool isTraining)
    {
        specIcon.gameObject.SetActive(spec != SPEC.NONE);
        if (spec == SPEC.NONE)
        {
            return;
        }

        switch (spec)
        {
            case SPEC.CATCHER:
                if (isTraining)
                {
                    specIcon.sprite = uiRefSpec.iconCatcher_disable;
                }
                else
                {
                    specIcon.sprite = uiRefSpec.iconCatcher;
                }
                break;
            case SPEC.FAST_BOWLER:
                if (isTraining)
                {
                    specIcon.sprite = uiRefSpec.iconFastBowler_disable;
                }
                else
                {
                    specIcon.sprite = uiRefSpec.iconFastBowler;
                }
                break;
            case SPEC.POWER_BATSMAN:
                if (isTraining)
                {
                    specIcon.sprite = uiRefSpec.iconPowerBatsman_disable;
                }
                else
                {
                    specIcon.sprite = uiRefSpec.iconPowerBatsman;
                }
                break;
            case SPEC.PRECISION_BATSMAN:
                if (isTraining)
                {
                    specIcon.sprite = uiRefSpec.iconPrecisionBatsman_disable;
                }
                else
                {
                    specIcon.sprite = uiRefSpec.iconPrecisionBatsman;
                }
                break;
            case SPEC.SPIN_BOWLER:
                if (isTraining)
                {
                    specIcon.sprite = uiRefSpec.iconSpinBowler_disable;
                }
                else
                {
                    specIcon.sprite = uiRefSpec.iconSpinBowler;
                }
                break;
            case SPEC.WICKETKEEPER:
                if (isTraining)
                {
                    specIcon.sprite = uiRefSpec.iconWicketKeeper_disable;
                }
                else
                {
                    specIcon.sprite = uiRefSpec.iconWicketKeeper;
                }
                break;
        }
    }

    /// <summary>
    /// The training group is toggled for every role. For NONE no case assigns a sprite, so roleIcon
    /// keeps whatever it showed before.
    /// </summary>
    public void SetRoles(ROLES roleBase, bool isTraining)
    {
        trainingRoleGroup.gameObject.SetActive(isTraining);

        switch (roleBase)
        {
            case ROLES.NONE:
                break;
            case ROLES.BT:
                roleIcon.sprite = uiRefRole.iconRoles_bt;
                break;
            case ROLES.BL:
                roleIcon.sprite = uiRefRole.iconRoles_bl;
                break;
            case ROLES.AR:
                roleIcon.sprite = uiRefRole.iconRoles_ar;
                break;
        }
    }

    /// <summary>
    /// Condition is bucketed in steps of 20. For example, 45 falls in 40–60 and takes
    /// conditionColors[2]. Values below 0 or above 100 match no branch and keep the previous color.
    /// </summary>
    private void SetConditionColor(float persent)
    {
        if(persent >= 0f && persent < 20f)
        {
            conditionValue.color = conditionColors[4];
        }
        else if(persent >= 20f && persent < 40f)
        {
            conditionValue.color = conditionColors[3];
        }
        else if(persent >= 40f && persent < 60f)
        {
            conditionValue.color = conditionColors[2];
        }
        else if(persent >= 60f && persent < 80f)
        {
            conditionValue.color = conditionColors[1];
        }
        else if(persent >= 80f && persent <= 100f)
        {
            conditionValue.color = conditionColors[0];
        }
    }

    /// <summary>
    /// The icon and the text are both taken from uiRefMoral for the same morale value.
    /// </summary>
    private void SetMorale(int morale)
    {
        moraleIcon.sprite = uiRefMoral.GetSprite(morale);
        moraleValue.text = uiRefMoral.GetText(morale);
    }

    /// <summary>
    /// Updates the position of the player info UI element based on the positions of other elements.
    /// </summary>
    private void UpdatePosition()
    {
        // All rects are taken in world space, so the sizes and distances below share one unit.
        area_rect = area.GetWorldRect();
        info_rect = infoRect.GetWorldRect();
        player_rect = playerRect.GetWorldRect();

        infoSize = info_rect.size;
        areaSize = area_rect.size;
        playerSize = player_rect.size;
        arrowSize = arrowDirectionRect.GetWorldRect().size;

        // Marker position relative to the area rect's position, so the distances below are
        // measured from the area's edges.
        Vector2 relativePos = playerPos - area_rect.position;
        // dTop runs from the marker's top (relative y plus its height) to the area's top. For
        // example, area height 1000, relative y 700 and marker height 100 give dTop 200. Abs turns
        // an overlap past the edge into a positive distance.
        dTop = Mathf.Abs(areaSize.y - (relativePos.y + playerSize.y));
        dDown = Mathf.Abs(relativePos.y);
        dLeft = Mathf.Abs(relativePos.x);
        dRight = Mathf.Abs(areaSize.x - (relativePos.x + playerSize.x));

        // Top needs the full panel height above the marker and half the panel width on each side,
        // because the panel is centered horizontally over it. Down also reserves half the arrow's
        // height.
        isCanStayInTop = dTop >= infoSize.y && dLeft >= infoSize.x / 2f && dRight >= infoSize.x / 2f;
        isCanStayInDown = dDown >= infoSize.y + (arrowSize.y / 2f) && dLeft >= (infoSize.x + arrowSize.y / 2) / 2f && dRight >= (infoSize.x + arrowSize.y / 2) / 2f;
        isCanStayInLeft = dLeft >= infoSize.x;
        isCanStayInRight = dRight >= infoSize.x;

        // Left is preferred. When top and down both fit, or neither does, the panel goes beside
        // the marker. A vertical side is used only when exactly one of the two fits.
        if (isCanStayInLeft)
        {
            if((isCanStayInTop && isCanStayInDown) || (!isCanStayInTop && !isCanStayInDown))
            {
                // The panel's center is shifted left by half the panel width plus half the marker
                // width. The arrow sits on the panel's right edge with no rotation.
                infoRect.position = area_rect.position + relativePos - new Vector2(infoSize.x / 2f + playerSize.x / 2f, 0);
                arrowDirectionRect.position = infoRect.position + new Vector3(infoSize.x/2f, 0, 0);
                arrowDirectionRect.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (isCanStayInTop)
            {
                // Centered above the marker, with the arrow on the panel's bottom edge rotated -90
                // degrees.
                infoRect.position = area_rect.position + relativePos + new Vector2(0, infoSize.y / 2f + playerSize.y / 2f);
                arrowDirectionRect.position = infoRect.position - new Vector3(0, infoSize.y / 2f, 0);
                arrowDirectionRect.rotation = Quaternion.Euler(0, 0, -90);
            }
            else if (isCanStayInDown)
            {
                // Below, with an extra half arrow height of gap and the arrow on the panel's top
                // edge rotated 90 degrees.
                infoRect.position = area_rect.position + relativePos - new Vector2(0, infoSize.y / 2f + playerSize.y / 2f + arrowSize.y / 2);
                arrowDirectionRect.position = infoRect.position + new Vector3(0, infoSize.y / 2f, 0);
                arrowDirectionRect.rotation = Quaternion.Euler(0, 0, 90);
            }
        }
        else
        {
            // Left does not fit, so the side placement mirrors to the right of the marker. The
            // arrow goes on the panel's left edge, rotated 180 degrees.
            if ((isCanStayInTop && isCanStayInDown) || (!isCanStayInTop && !isCanStayInDown))
            {
                infoRect.position = area_rect.position + relativePos + new Vector2(infoSize.x / 2f + playerSize.x / 2f, 0);
                arrowDirectionRect.position = infoRect.position - new Vector3(infoSize.x / 2f, 0, 0);
                arrowDirectionRect.rotation = Quaternion.Euler(0, 0, 180);
            }
            else if (isCanStayInTop)
            {
                // Same top placement as in the left branch.
                infoRect.position = area_rect.position + relativePos + new Vector2(0, infoSize.y / 2f + playerSize.y / 2f);
                arrowDirectionRect.position = infoRect.position - new Vector3(0, infoSize.y / 2f, 0);
                arrowDirectionRect.rotation = Quaternion.Euler(0, 0, -90);
            }
            else if (isCanStayInDown)
            {
                // Same bottom placement as in the left branch.
                infoRect.position = area_rect.position + relativePos - new Vector2(0, infoSize.y / 2f + playerSize.y / 2f + arrowSize.y / 2);
                arrowDirectionRect.position = infoRect.position + new Vector3(0, infoSize.y / 2f, 0);
                arrowDirectionRect.rotation = Quaternion.Euler(0, 0, 90);
            }
        }
    }

    /// <summary>
    /// Remeasures the three rects every physics step. It draws a diagonal for each (area red, info
    /// blue, marker green) and a yellow line from the marker position to the info rect's corner.
    /// </summary>
    private void FixedUpdate()
    {
        area_rect = area.GetWorldRect();
        info_rect = infoRect.GetWorldRect();
        player_rect = playerRect.GetWorldRect();

        Debug.DrawLine(new Vector3(area_rect.x, area_rect.y, 1), new Vector3(area_rect.x + area_rect.width, area_rect.y + area_rect.height, 1), Color.red);
        Debug.DrawLine(new Vector3(info_rect.x, info_rect.y, 1), new Vector3(info_rect.x + info_rect.width, info_rect.y + info_rect.height, 1), Color.blue);
        Debug.DrawLine(new Vector3(player_rect.x, player_rect.y, 1), new Vector3(player_rect.x + player_rect.width, player_rect.y + player_rect.height, 1), Color.green);
        Debug.DrawLine(playerPos, new Vector3(info_rect.x, info_rect.y, 1), Color.yellow);
    }
}
