/*
 * Waits one frame at a time until the open cup page reports a match cup, then highlights its
 * reward and finishes. With no cup page open, it logs an error and never finishes.
 */
using System.Collections;
using HutongGames.PlayMaker;

public class CupHightLightReward : FsmStateAction
{
    public CupHightLightReward()
    {

    }

    public override void OnEnter()
    {
        StartCoroutine( CheckHaveMatchNode() );
    }

    public IEnumerator CheckHaveMatchNode()
    {
        CupContent cup = TopMenu.Instance.Menu.GetCup();

        if (cup != null)
        {
            while ( !cup.isHaveMatchCup() )
            {
                yield return null;
            }
            cup.HightLightReward();
            Finish();
        }
        else
        {
            UnityEngine.Debug.LogError( "cup == null, Open cup first" );
        }
    }

}
