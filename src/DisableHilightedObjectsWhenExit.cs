/*
 * Does nothing on entry; when the state exits, it tells the tutorial manager to disable its
 * highlighted objects.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class DisableHilightedObjectsWhenExit : FsmStateAction
{
    public DisableHilightedObjectsWhenExit()
    {

    }

    public override void OnExit()
    {
        TutorialManager.Instance.DisableHilightedObjects();
    }
}
