/*
 * Compares the tutorial manager's current checkpoint string with compareTo. It writes the result
 * to storeResult when that is set, raises equalEvent or notEqualEvent, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CompareCheckPoint : FsmStateAction
{
    public FsmString compareTo;
    public FsmEvent equalEvent;

    public FsmEvent notEqualEvent;
    public FsmBool storeResult;


    public override void Reset()
    {
        compareTo = string.Empty;
        equalEvent = null;
        notEqualEvent = null;

        storeResult = null;
    }

    public override void OnEnter()
    {
        DoStringCompare();
        Finish();
    }

    void DoStringCompare()
    {
        string _current = TutorialManager.Instance.CheckPoint;

        // special case: '' == null
        if((string.IsNullOrEmpty( _current )) && (compareTo == null || (string.IsNullOrEmpty(compareTo.Value))) )
        {
            // storeResult is optional; when it is unset, only the event carries the result.
            if( storeResult != null )
            {
                storeResult.Value = true;
            }
            Fsm.Event( equalEvent );
            return;
        }

        // This is reached only when the two sides are not both empty, so exactly one empty side
        // means unequal. For example, a null checkpoint against compareTo "intro" raises
        // notEqualEvent.
        if((string.IsNullOrEmpty( _current )) || (compareTo == null || string.IsNullOrEmpty( compareTo.Value )) )
        {
            if( storeResult != null )
            {
                storeResult.Value = false;
            }
            Fsm.Event(  notEqualEvent );
            return;
        }

        // This is ordinal, case-sensitive string equality, so "Step1" and "step1" do not match.
        bool _match = _current == compareTo.Value;

        // store the result
        if( storeResult != null )
        {
            // From here on, each event is sent only if it is assigned, unlike the two early
            // branches above.
            storeResult.Value = _match;
        }

        // send the corresponding event
        if( _match && equalEvent != null)
        {
            Fsm.Event( equalEvent );
        }
        else if (!_match && notEqualEvent != null)
        {
            Fsm.Event( notEqualEvent );
        }
    }
}
