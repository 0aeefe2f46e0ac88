using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Refreshes the home page through the Home singleton, then finishes at once.
/// </summary>
public class RefreshHomePage : FsmStateAction
{
    public RefreshHomePage()
    {
    }

    public override void OnEnter()
    {
        Home.Instance.RefreshHomePage();
        Finish();
    }
}
