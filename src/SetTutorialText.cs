/*
 * Shows a tutorial line by index: the list holds localization keys, and the chosen key's localized
 * text is written into the Text component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetTutorialText : MonoBehaviour {

    [SerializeField] Text tutorialText;

    [SerializeField] List<string> tutorialTextList;

    public void setTutorialText(int index)
    {
        tutorialText.text = Singleton<LocalizationManager>.Instance.GetText(tutorialTextList[index]);
    }
}
