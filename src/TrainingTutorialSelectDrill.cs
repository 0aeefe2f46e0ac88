/*
 * Tutorial step whose methods each find the scene's TrainingSelectDrillsContent. They either play
 * the first drill card's flip-back or flip-front animation or reset the drill selection. Each call
 * searches the scene again rather than keeping a reference.
 */
using UnityEngine;

public class TrainingTutorialSelectDrill : TutorialBase
{
    public void PlayFlipBackCardAnimation()
    {
        var content = FindObjectOfType(typeof(TrainingSelectDrillsContent)) as TrainingSelectDrillsContent;
        content.PlayFirstDrillFlipBackAnimation();
    }

    public void PlayFlipFrontCardAnimation()
    {
        var content = FindObjectOfType(typeof(TrainingSelectDrillsContent)) as TrainingSelectDrillsContent;
        content.PlayFirstDrillFlipFrontAnimation();
    }

    public void ResetSelectDrillGroup()
    {
        var content = FindObjectOfType(typeof(TrainingSelectDrillsContent)) as TrainingSelectDrillsContent;
        content.ResetSelectDrill();
    }

}
