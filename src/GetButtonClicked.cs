/*
 * Finds a button by name or tag when the state is entered and hooks its click to raise sendEvent.
 * The hook is removed on exit so that clicks made later no longer raise the event.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class GetButtonClicked : FsmStateAction
{
    public FsmString nameOrTag;
    public FsmBool findByTag;

    public FsmEvent sendEvent;

    /// <summary>
    /// Stored so that OnExit can remove the same listener that OnEnter added.
    /// </summary>
    Button _but;

    public override void Reset()
    {
        nameOrTag = string.Empty;
        sendEvent = null;
    }

    /// <summary>
    /// Adds a click listener that sends sendEvent; it is removed again when the state exits.
    /// </summary>
    public override void OnEnter()
    {
        GameObject _go;

        if (findByTag.Value)
        {
            // findByTag picks the lookup: true searches by tag, false by object name.
            _go = GameObject.FindWithTag(nameOrTag.Value);
        }
        else
        {
            _go = GameObject.Find(nameOrTag.Value);
        }

        _but = _go.GetComponent<Button>();
        _but.onClick.AddListener( SendEvent );
        return;
    }

    public override void OnExit()
    {
        if (_but != null)
        {
            _but.onClick.RemoveListener( SendEvent );
        }
        // Cleared so that a repeated exit finds nothing to unhook.
        _but = null;
    }

    void SendEvent()
    {
        Fsm.Event( sendEvent );
    }
}
