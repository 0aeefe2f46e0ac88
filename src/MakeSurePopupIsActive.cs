using System;
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Puts each named popup into the required state. By default, every listed popup that is missing or
/// inactive gets spawned; with makeItInactiveInstead, every active one gets despawned. Popups
/// already in the wanted state are skipped, each forced change logs a warning, and this action does
/// not call Finish.
/// </summary>
public class MakeSurePopupIsActive : FsmStateAction
{
	[ArrayEditor( VariableType.String )]
	public FsmArray popupNameArray;
    
    /// <summary>
    /// if set, despawn active popup
    /// </summary>
    public bool makeItInactiveInstead;

    public MakeSurePopupIsActive()
    {
        
    }
    
    public override void Reset()
    {
    }
    
    public override void OnEnter()
    {
        // A null or empty array leaves every popup untouched.
        if( popupNameArray == null || popupNameArray.Length == 0 )
        {
            return;
        }
        
        UIManager uiManager = UIManager.inst;
        foreach( string name in popupNameArray.Values )
        {
            BasePopup popup = uiManager.GetPopup( name );
            if(makeItInactiveInstead)
            {
                // A popup that was never spawned counts as already inactive.
                if( popup == null || popup.popupActive == false )
                {
                    continue;
                }
                
                // if active, then despawn
                Debug.LogWarning( "MakeSurePopupIsActive: Warning! popup name: " + name + " is still active. Force it to be inactive instead." );
                uiManager.DespawnPopup( name );
            }
            else
            {
                // A null popup fails this test, so it gets spawned by name.
                if( popup != null && popup.popupActive == true )
                {
                    continue;
                }
                
                // if popup is null then spawn automatically
                Debug.LogWarning( "MakeSurePopupIsActive: Warning! popup name: " + name + " is still inactive. Trying to force it to active state." );
                uiManager.SpawnPopup( name );
            }
        }               
    }
}
