/*
 * Shows a player's role and speciality together on one UI node, joining the logic of the separate
 * role and speciality nodes. SetRoleAndSpec switches both groups to their new view and parses the
 * role string into ROLES for SetRoles. It then looks up the owned speciality through DataManager
 * and passes its SPEC, with the training flag, to SetSpec. SetOldRole and SetOldSpec fill the
 * older views, which SwitchRoleAndSpec hides and nothing here shows again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINodeSpecAndRole : MonoBehaviour
{
    #region View. --- (Old and Need to fix)
    [Header("Old Role and Spec")]
    [SerializeField] private Image[] roleGroup;
    [SerializeField] private Image specialityImage;
    [SerializeField] private TextMeshProUGUI specialityText;
    /// <summary>
    /// SetOldSpec picks tints by index: 0 for empty or unmatched, 1 outfield, 2 wicketkeeper and 3
    /// bowler, so at least four entries are needed.
    /// </summary>
    [SerializeField] private List<Color> specialityColor;
    #endregion

    #region View. --- (New and Need to fix)
    [Header("New Role and Spec")]
    [SerializeField] private TextMeshProUGUI textRoles_Fix;
    [SerializeField] private Image imageRoles1_Fix;
    [SerializeField] private GameObject arrow_Fix;
    [SerializeField] private GameObject trainingRoles2_Fix;
    [SerializeField] private Image imageSpec_Fix;
    [SerializeField] private Sprite iconBgRoles_training;

    [SerializeField] private Sprite iconBgRoles_ar;
    [SerializeField] private Sprite iconBgRoles_bl;
    [SerializeField] private Sprite iconBgRoles_bt;
    [SerializeField] private Sprite iconCatcher;
    [SerializeField] private Sprite iconFastBowler;
    [SerializeField] private Sprite iconPowerBatsman;
    [SerializeField] private Sprite iconPrecisionBatsman;
    [SerializeField] private Sprite iconSpinBowler;
    [SerializeField] private Sprite iconWicketKeeper;
    [SerializeField] private Sprite iconCatcher_disable;
    [SerializeField] private Sprite iconFastBowler_disable;
    [SerializeField] private Sprite iconPowerBatsman_disable;
    [SerializeField] private Sprite iconPrecisionBatsman_disable;
    [SerializeField] private Sprite iconSpinBowler_disable;
    [SerializeField] private Sprite iconWicketKeeper_disable;
    #endregion

    #region Switch Group
    [Header("Switch Group")]
    [SerializeField] private GameObject newRole;
    [SerializeField] private GameObject oldRole;
    [SerializeField] private GameObject newSpec;
    [SerializeField] private GameObject oldSpec;
    #endregion

    public void SetRoleAndSpec(PlayerData playerData)
    {
        SwitchRoleAndSpec();
        ROLES _role = ROLES.NONE;
        if (!string.IsNullOrEmpty(playerData.Role))
        {
            // The parse ignores case; a non-empty Role that names no ROLES member makes Enum.Parse
            // throw before the role or speciality is drawn.
            _role = (ROLES)System.Enum.Parse(typeof(ROLES), playerData.Role, true);
        }
        SetRoles(_role, playerData.IsTrainingRole);

        SPEC _spec = SPEC.NONE;
        // Only the owned speciality is looked up; unlike UINodeSpec.Set, CurrentSpecialityTraining
        // is never read, so the training flag changes only which sprite of the owned SPEC appears.
        System.Guid SpecID = playerData.SpecialityID;

        SpecialityData _data = Singleton<DataManager>.Instance.GetSpecialityByID(SpecID);
        // When the lookup returns null, _spec stays NONE and SetSpec hides the icon.
        if (_data != null)
        {
            _spec = UIHelper.GetSPECFromSpecialtyString(_data.Name);
        }

        // IsTrainingSpeciality is passed on unchanged, so an owned speciality with that flag set
        // shows its _disable sprite.
        SetSpec(_spec, playerData.IsTrainingSpeciality);

    }

    public void SwitchRoleAndSpec()
    {
        // Both new groups are turned on and both old ones off together, so role and speciality
        // never mix an old view with a new one.
        newRole.SetActive(true);
        newSpec.SetActive(true);
        oldRole.SetActive(false);
        oldSpec.SetActive(false);
    }

    public void SetRoles(ROLES roleBase, bool isTraining)
    {
        // The training markers are set first from isTraining alone, and no case below turns them
        // off.
        if (isTraining)
        {
            arrow_Fix.SetActive(true);
            trainingRoles2_Fix.SetActive(true);
        }
        else
        {
            arrow_Fix.SetActive(false);
            trainingRoles2_Fix.SetActive(false);
        }

        switch (roleBase)
        {
            // Unlike in UINodeRole, NONE leaves imageRoles1_Fix enabled with whatever sprite an
            // earlier call gave it, and only the text changes.
            case ROLES.NONE:
                textRoles_Fix.text = "?";
                break;

            case ROLES.BT:
                imageRoles1_Fix.sprite = iconBgRoles_bt;
                textRoles_Fix.text = "BT";
                break;

            case ROLES.BL:
                imageRoles1_Fix.sprite = iconBgRoles_bl;
                textRoles_Fix.text = "BL";
                break;

            case ROLES.AR:
                imageRoles1_Fix.sprite = iconBgRoles_ar;
                textRoles_Fix.text = "AR";

                // AR with training only logs an error; the markers shown above stay on.
                if (isTraining)
                {
                    Debug.LogError("You've already AR role so should't training.");
                }
                break;
        }
    }

    public void SetSpec(SPEC spec, bool isTraining)
    {
        // Hiding the object for NONE lets the switch skip a NONE case without an old sprite
        // showing.
        if (spec == SPEC.NONE)
            imageSpec_Fix.gameObject.SetActive(false);
        else
            imageSpec_Fix.gameObject.SetActive(true);

        switch (spec)
        {
            // Each case picks the _disable sprite when isTraining is true and the plain one
            // otherwise.
            case SPEC.CATCHER:
                if (isTraining)
                {
                    imageSpec_Fix.sprite = iconCatcher_disable;
                }
                else
                {
                    imageSpec_Fix.sprite = iconCatcher;
                }
                break;

            case SPEC.FAST_BOWLER:
                if (isTraining)
                {
                    imageSpec_Fix.sprite = iconFastBowler_disable;
                }
                else
                {
                    imageSpec_Fix.sprite = iconFastBowler;
                }
                break;

            case SPEC.POWER_BATSMAN:
                if (isTraining)
                {
                    imageSpec_Fix.sprite = iconPowerBatsman_disable;
                }
                else
                {
                    imageSpec_Fix.sprite = iconPowerBatsman;
                }
                break;

            case SPEC.PRECISION_BATSMAN:
                if (isTraining)
                {
                    imageSpec_Fix.sprite = iconPrecisionBatsman_disable;
                }
                else
                {
                    imageSpec_Fix.sprite = iconPrecisionBatsman;
                }
                break;

            case SPEC.SPIN_BOWLER:
                if (isTraining)
                {
                    imageSpec_Fix.sprite = iconSpinBowler_disable;
                }
                else
                {
                    imageSpec_Fix.sprite = iconSpinBowler;
                }
                break;

            case SPEC.WICKETKEEPER:
                if (isTraining)
                {
                    imageSpec_Fix.sprite = iconWicketKeeper_disable;
                }
                else
                {
                    imageSpec_Fix.sprite = iconWicketKeeper;
                }
                break;
        }
    }

    public void SetOldRole(List<string> roles)
    {
        // roles must have no more entries than roleGroup; entry i fills slot i, and the second
        // loop hides the rest, e.g. three roles with four slots leave slot 3 hidden.
        for (int i = 0; i < roles.Count; i++)
        {
            roleGroup[i].gameObject.SetActive(true);
            roleGroup[i].sprite = UIManager.inst.GetRoleImage(roles[i]);
        }

        for (int i = roles.Count; i < roleGroup.Length; i++)
        {
            roleGroup[i].gameObject.SetActive(false);
        }
    }

    public void SetOldSpec(string speciality, DataManager.PositionData posData)
    {
        specialityText.text = speciality;

        specialityImage.enabled = true;
        // The image is enabled on each call and disabled only for an empty name; otherwise the
        // first matching position wins, so bowler is checked before wicketkeeper and outfield.
        if (string.IsNullOrEmpty(speciality))
        {
            specialityImage.enabled = false;
            specialityImage.color = specialityColor[0];
        }
        else if (posData.IsBowler())
        {
            specialityImage.color = specialityColor[3];
        }
        else if (posData.IsWicketKeeper())
        {
            specialityImage.color = specialityColor[2];
        }
        else if (posData.IsOutField())
        {
            specialityImage.color = specialityColor[1];
        }
        else
        {
            specialityImage.color = specialityColor[0];
        }
    }
}
