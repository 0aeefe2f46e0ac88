/*
 * PlayMaker action that finds a scene object by name or tag, moves it to the given sibling index,
 * which changes its order among its siblings and so its UI draw order, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class SetSequence : FsmStateAction {
    public FsmString nameOrTag;
    public FsmBool findByTag;
    public FsmInt index;

    public override void Reset() {
        nameOrTag = string.Empty;
        findByTag = false;
    }

    public override void OnEnter() {
        GameObject target;
        if (findByTag.Value) {
            target = GameObject.FindWithTag(nameOrTag.Value);
        } else {
            target = GameObject.Find(nameOrTag.Value);
        }
        target.transform.SetSiblingIndex(index.Value);
        Finish();
    }
}
