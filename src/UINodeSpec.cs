/*
 * Shows a player's speciality as an icon on a UI node. Set picks which speciality Guid to show,
 * looks it up through DataManager, turns its name into a SPEC with UIHelper and passes it to
 * SetSpec. SetSpec hides the icon for NONE and otherwise picks a normal or training sprite for
 * each SPEC. SwitchSpec runs first so the new view is the visible one. The two SetOldSpec
 * overloads instead fill the text of the older view and tint its image by field position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINodeSpec : MonoBehaviour
{
    #region View. --- (Old and Need to fix)
    [Header("Old Spec")]
    [SerializeField] private Image specialityImage;
    [SerializeField] private TextMeshProUGUI specialityText;
    /// <summary>
    /// SetOldSpec picks tints by index: 0 for empty or unmatched, 1 outfield, 2 wicketkeeper, 3
    /// bowler and 4 training, so the training overload needs five entries.
    /// </summary>
    [SerializeField] private List<Color> specialityColor;
    #endregion

    #region View. --- (New and Need to fix)
    [Header("New Spec")]
    [SerializeField] private Image imageSpec_Fix;
    [SerializeField] private Sprite iconCatcher;
    [SerializeField] private Sprite iconFastBowler;
    [SerializeField] private Sprite iconPowerBatsman;
    [SerializeField] private Sprite iconPrecisionBatsman;
    [SerializeField] private Sprite iconSpinBowler;
    [SerializeField] private Sprite iconWicketKeeper;
    /// <summary>
    /// These are the variants SetSpec shows when isTraining is true.
    /// </summary>
    [SerializeField] private Sprite iconCatcher_disable;
    [SerializeField] private Sprite iconFastBowler_disable;
    [SerializeField] private Sprite iconPowerBatsman_disable;
    [SerializeField] private Sprite iconPrecisionBatsman_disable;
    [SerializeField] private Sprite iconSpinBowler_disable;
    [SerializeField] private Sprite iconWicketKeeper_disable;
    #endregion

    [Header("Switch Group")]
    [SerializeField] private GameObject newSpec;
    [SerializeField] private GameObject oldSpec;

    public void Set(PlayerData playerData)
    {
        SwitchSpec();
        SPEC _spec = SPEC.NONE;
        System.Guid SpecID = System.Guid.Empty;
        // An owned speciality wins; the one in training is used only when none is owned and the
        // training flag is set. E.g. owned Empty, training X and flag true gives X, while owned Y
        // gives Y whatever the training fields hold.
        if (playerData.SpecialityID != System.Guid.Empty)
        {            
            SpecID = playerData.SpecialityID;
        }
        else if (playerData.CurrentSpecialityTraining != System.Guid.Empty && playerData.IsTrainingSpeciality)
        {            
            SpecID = playerData.CurrentSpecialityTraining;
        }
        
        // With no Guid chosen, _spec stays NONE and SetSpec hides the icon without a DataManager
        // lookup.
        if (SpecID != System.Guid.Empty)
        {
            SpecialityData _data = Singleton<DataManager>.Instance.GetSpecialityByID(SpecID);
            // SpecID is expected to resolve in DataManager, since _data.Name is read straight
            // away.
            _spec = UIHelper.GetSPECFromSpecialtyString(_data.Name);
        }

        // The training flag is only passed when the speciality in training was chosen, so an owned
        // speciality always shows its plain sprite.
        SetSpec(_spec, playerData.SpecialityID == System.Guid.Empty && playerData.IsTrainingSpeciality);
    }

    public void SwitchSpec()
    {
        newSpec.SetActive(true);
        oldSpec.SetActive(false);
    }

    public void SetSpec(SPEC spec, bool isTraining)
    {
        // Because NONE hides the whole object, the switch needs no NONE case and the old sprite is
        // never seen.
        if (spec == SPEC.NONE)
            imageSpec_Fix.gameObject.SetActive(false);
        else
            imageSpec_Fix.gameObject.SetActive(true);

        switch (spec)
        {
            case SPEC.CATCHER:
                // Each case has the same shape: the _disable sprite when isTraining is true, the
                // plain one otherwise.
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

    /// <summary>
    /// Checks run in order and the first match wins, so a position that is both bowler and
    /// wicketkeeper gets the bowler tint, index 3.
    /// </summary>
    public void SetOldSpec(string speciality, DataManager.PositionData posData)
    {
        specialityText.text = speciality;

        specialityImage.enabled = true;
        // The image is enabled at the start of each call and switched off only here, so each call
        // leaves the image in the state its own input asks for.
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

    public void SetOldSpec(string speciality, DataManager.PositionData posData, bool isTraining)
    {
        specialityText.text = speciality;

        specialityImage.enabled = true;
        if (string.IsNullOrEmpty(speciality))
        {
            specialityImage.enabled = false;
            specialityImage.color = specialityColor[0];
        }
        else if (isTraining)
        {
            specialityImage.color = specialityColor[4];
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
