/*
 * A drill card driven by a Toggle. Its name is localized once in Start. PlayFlipAnimation plays a
 * front-to-back or back-to-front flip to match the toggle state, and the toggle is turned off
 * whenever the card is disabled.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrainingDrillCardContent : MonoBehaviour
{
    public TrainingSelectDrillsNode.DrillType drillType;
    public Intensity intensity;
    public Image drillImage;
    [SerializeField]
    private TextMeshProUGUI nameText;
    public string drillName = "drill xxx";

    public enum Intensity
    {
        VeryLight,
        Light,
        Medium,
        Heavy,
        VeryHeavy
    }

    // Use this for initialization
    void Start()
    {
        nameText.text = Singleton<LocalizationManager>.Instance.GetText(drillName).ToUpper();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayFlipAnimation()
    {
        TutorialManager tutorialManager = TutorialManager.Instance;
        // While the tutorial is unfinished, the toggle is forced off and no flip plays. With no
        // TutorialManager instance, flipping is allowed.
        if(tutorialManager != null && !tutorialManager.IsTutorialCompleted)
        {
            gameObject.GetComponent<Toggle>().isOn = false;
            return;
        }

        if (gameObject.GetComponent<Toggle>().isOn)
        {
            gameObject.GetComponent<Animator>().Play("FlipFrontToBack");
        }
        else
        {
            gameObject.GetComponent<Animator>().Play("FlipBackToFront");
        }
    }

    void OnDisable()
    {
        // Each disable turns the toggle off, so the card returns unselected.
        gameObject.GetComponent<Toggle>().isOn = false;
    }
}
