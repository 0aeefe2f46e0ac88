/*
 * Tutorial step that finds the scene's TrainingBonusesContent and resets its bonuses.
 */
using UnityEngine;

public class TrainingTutorialBonuses : TutorialBase {

    public void ResetBonuses()
    {
        var content = FindObjectOfType(typeof(TrainingBonusesContent)) as TrainingBonusesContent;
        content.ResetBonuses();
    }
}
