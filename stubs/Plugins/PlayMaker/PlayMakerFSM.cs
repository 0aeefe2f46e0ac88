// Stand-in for PlayMakerFSM (PlayMaker visual scripting plug-in): the component that owns and runs an Fsm:
// it enters the start state on Start and updates the active state's actions each frame.
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    Fsm fsm;

    public Fsm Fsm => fsm ?? (fsm = new Fsm(this));

    public string ActiveStateName => Fsm.ActiveStateName;

    // Sends the event to every FSM in the scene.
    public static void BroadcastEvent(string fsmEventName)
    {
        foreach (var target in FindObjectsOfType<PlayMakerFSM>().ToArray())
            target.Fsm.Event(new FsmEvent(fsmEventName));
    }

    void Start() => Fsm.Start();

    void Update() => Fsm.Update();
}
