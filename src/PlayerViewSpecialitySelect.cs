/*
 * Runs a popup where the player picks a field position as a speciality. Every toggle's GameObject
 * name is the key looked up in DataManager, both to label the toggle and to resolve the chosen
 * speciality. SetAllToggleState and SetApplyButtonState keep the toggle visuals, the apply button
 * and the pawn preview in step with whichever toggle is on.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PlayerViewSpecialitySelect : MonoBehaviour 
{
    [SerializeField] private Button applySpecialityButton;
    [SerializeField] private List<Toggle> fieldPositionToggles;
    [SerializeField] private ToggleGroup positionToggleGroup;
    [SerializeField] private Color infieldColor;
    [SerializeField] private Color outfieldColor;
    [SerializeField] private RectTransform pawnButtonGroup;
    [SerializeField] private Image pawnButtonBG;
    [SerializeField] private Text pawnButtonText;

    #region MonoBehaviour
    void Start() 
    {
        SetApplyButtonState();
        SetToggleName();
    }

    void Update()
    {

    }
    #endregion

    #region public function

    /// <summary>
    /// Turns off every toggle; the button and preview only catch up once SetApplyButtonState runs.
    /// </summary>
    public void ResetSelectedSpeciality()
    {
        foreach (Toggle specialityToggle in fieldPositionToggles)
        {
            specialityToggle.isOn = false;
        }
    }

    /// <summary>
    /// The apply button and the pawn preview are enabled only while the group reports a toggle on.
    /// When more than one listed toggle is on, the last one in list order sets the preview's colour
    /// and text.
    /// </summary>
    public void SetApplyButtonState()
    {
        applySpecialityButton.interactable = positionToggleGroup.AnyTogglesOn();
        pawnButtonGroup.gameObject.SetActive(positionToggleGroup.AnyTogglesOn());
        
        foreach (Toggle contentToggle in fieldPositionToggles)
        {
            if (!contentToggle.isOn)
                continue;
            
            // The toggle's name must match a position name known to DataManager.
            DataManager.PositionData fieldPosition = Singleton<DataManager>.Instance.GetPositionDataByName(contentToggle.name);

            pawnButtonBG.color = fieldPosition.IsInField() ? infieldColor : outfieldColor;
            pawnButtonText.text = fieldPosition.PositionKey;
        }
    }
    public void SetAllToggleState()
    {
        foreach (Toggle contentToggle in fieldPositionToggles)
        {
            SetToggleState(contentToggle);
        }
        
        SetApplyButtonState();
    }

    private void SetToggleState(Toggle contentToggle)
    {
        // An on toggle hides its label and shows its own Image, and an off toggle does the
        // reverse.
        contentToggle.GetComponentInChildren<Text>().enabled = !contentToggle.isOn;
        contentToggle.gameObject.GetComponent<Image>().enabled = contentToggle.isOn;
    }

    public void DespawnPopup()
    {
        gameObject.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the speciality of the first toggle that is on, in list order, or null when none is
    /// on.
    /// </summary>
    public SpecialityData GetSelectedSpeciality()
    {
        foreach (Toggle specialityToggle in fieldPositionToggles)
        {
            if (specialityToggle.isOn)
            {
                return Singleton<DataManager>.Instance.GetSpecialityByName(specialityToggle.name);
            }
        }

        return null;
    }
    
    /// <summary>
    /// Labels each toggle with its position key and tints its first child infield or outfield. The
    /// first child must carry an Image.
    /// </summary>
    public  void SetToggleName()
    {
        foreach (Toggle specialityToggle in fieldPositionToggles)
        {
            DataManager.PositionData fieldPosition = Singleton<DataManager>.Instance.GetPositionDataByName(specialityToggle.name);
            
            specialityToggle.GetComponentInChildren<Text>().text = fieldPosition.PositionKey;
            specialityToggle.transform.GetChild(0).GetComponent<Image>().color = fieldPosition.IsInField() ? infieldColor : outfieldColor;
        }
    }
    #endregion
}
