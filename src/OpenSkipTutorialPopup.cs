using UnityEngine;
using System;
using HutongGames.PlayMaker;

/// <summary>
/// Spawns the skip-tutorial popup on entering and gives it two callbacks: one raises skipEvent and
/// the other raises playEvent, and each then despawns the popup by the same name. This action never
/// calls Finish, so the state is left only through one of those events.
/// </summary>
public class OpenSkipTutorialPopup : FsmStateAction
{
    private OnboardingSkipTutorialPopup OnboardingSkipTutorialPopup;
    public FsmEvent skipEvent;
    public FsmEvent playEvent;
    Action onSkip, onPlay;

    void Start()
    {

        skipEvent = null;
        playEvent = null;
    }

    public override void OnEnter()
    {
        OpenPopup();
    }

    void Update()
    {

    }

    void OpenPopup()
    {
        Debug.Log( "Open" );
        // The cast expects the popup spawned under this name to be an OnboardingSkipTutorialPopup.
        this.OnboardingSkipTutorialPopup = (OnboardingSkipTutorialPopup)UIManager.inst.SpawnPopup( "OnboardingSkipTutorialPopup" );

        this.OnboardingSkipTutorialPopup.SetCallback( () => {
            Fsm.Event( skipEvent );
            UIManager.inst.DespawnPopup( "OnboardingSkipTutorialPopup" );
        },
        () => {
            Fsm.Event( playEvent );
            UIManager.inst.DespawnPopup( "OnboardingSkipTutorialPopup" );
        } );
    }
}
