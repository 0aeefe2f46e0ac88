/*
 * Every frame while the state is active, looks up a toggle by name or tag and raises sendEvent if
 * it is on. The lookup repeats on each update rather than being cached once.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class GetToggleSelected : FsmStateAction
{
    public FsmString toggleName;
    public FsmBool findByTag;
    public FsmEvent sendEvent;

    public override void Reset()
    {
        toggleName = string.Empty;
        sendEvent = null;
    }

    public override void OnUpdate()
    {
        GameObject _go;

        if (findByTag.Value)
        {
            _go = GameObject.FindWithTag( toggleName.Value );
        }
        else
        {
            _go = GameObject.Find( toggleName.Value );
        }

        Toggle toggle = _go.GetComponent<Toggle>();

        // The event is raised on every frame the toggle stays on, not only when it changes.
        if (toggle.isOn == true)
        {
            Fsm.Event( sendEvent );
        }
        return;
    }

}
