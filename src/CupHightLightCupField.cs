/*
 * Highlights the cup field on the open cup page and finishes. If the cup page is not open, it logs
 * an error and the state stays unfinished.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CupHightLightCupField : FsmStateAction
{
    public CupHightLightCupField()
    {

    }

    public override void OnEnter()
    {
        CupContent cup = TopMenu.Instance.Menu.GetCup();
        if (cup != null)
        {
            cup.HightLightCupField();
            Finish();
        }
        else
        {
            UnityEngine.Debug.LogError( "cup == null, Open cup first" );
        }
    }
}
