using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Opens the top-menu page named by pageName on entering, then finishes immediately.
/// </summary>
public class OpenPage : FsmStateAction
{
    [HutongGames.PlayMaker.Tooltip("Page name with lower case character (Same as localization key)")]
    public FsmString pageName;
    
    public OpenPage()
    {
    }

    public override void Reset()
    {
    }
    
    public override void OnEnter()
    {
        TopMenu.Instance.Menu.OpenPage( pageName.Value );
        Finish();
    }
}
