using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class GetButtonClicked : FsmStateAction
{
    public FsmString nameOrTag;
    public FsmBool findByTag;

    public FsmEvent sendEvent;

    public override void Reset()
    {
        nameOrTag = string.Empty;
        sendEvent = null;
    }

    /// <summary>
    /// Adds a click listener that sends sendEvent; it is never removed, so it fires on every later
    /// click of that button.
    /// </summary>
    public override void OnEnter()
    {
        GameObject _go;

        if (findByTag.Value)
        {
            _go = GameObject.FindWithTag(nameOrTag.Value);
        }
        else
        {
            _go = GameObject.Find(nameOrTag.Value);
        }

        // Throws if no object matches the name or tag, or if it has no Button.
        Button _but = _go.GetComponent<Button>();
        _but.onClick.AddListener( SendEvent );
        return;
    }

    void SendEvent()
    {
        Fsm.Event( sendEvent );
    }
}
