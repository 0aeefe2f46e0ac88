/*
 * Turns off the cup page's tutorial screen and finishes. If the cup page is not open, it logs an
 * error and the state stays unfinished.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CupDisableTutorialCupScreen : FsmStateAction
{
    public CupDisableTutorialCupScreen()
    {

    }

    public override void OnEnter()
    {
        CupContent cup = TopMenu.Instance.Menu.GetCup();
        if (cup != null)
        {
            cup.DisableTutorialCupScreen();
            Finish();
        }
        else
        {
            UnityEngine.Debug.LogError( "cup == null, Open cup first" );
        }
    }
}
