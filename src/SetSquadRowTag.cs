/*
 * On state entry, passes the configured player id and tag to TablePage so that squad row is marked
 * for the tutorial.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class SetSquadRowTag:FsmStateAction
{
    public FsmString TargetPlayerId;
    public FsmString Tag;

    public override void OnEnter()
    {
        TablePage.Instance.SetTutorialTag(TargetPlayerId.Value, Tag.Value);
    }
}
