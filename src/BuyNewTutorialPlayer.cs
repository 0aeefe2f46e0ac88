/*
 * Requests a free player purchase from PlayerData and keeps the state running until the purchase
 * succeeds. Complete sets a flag, and OnUpdate polls that flag each frame and finishes once it is
 * set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class BuyNewTutorialPlayer : FsmStateAction
{
    private bool isBuyingFinished;

    public BuyNewTutorialPlayer()
    {

    }

    public override void Reset()
    {
        isBuyingFinished = false;
    }

    public override void OnEnter()
    {
        // Cleared on every entry so a success from an earlier run cannot finish this one at once.
        isBuyingFinished = false;
        PlayerData.BuyNewTutorialPlayer( Complete );
    }

    public override void OnUpdate()
    {
        if( isBuyingFinished )
        {
            Finish();
        }
    }

    /// <summary>
    /// On failure the flag stays false, so the state never finishes on its own.
    /// </summary>
    public void Complete( bool success )
    {
        if( success )
        {
            isBuyingFinished = true;
        }
        else
        {
            Debug.LogError("BuyNewTutorialPlayer: fail to buy a free player during tutorial.");
        }
    }

    public override void OnExit()
    {

    }
}
