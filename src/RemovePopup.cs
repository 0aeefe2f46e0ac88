/*
 * Confirmation popup for a removal: confirm runs the callback from SetRemoveData, if there is one,
 * and then closes, while cancel only closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RemovePopup : BasePopup
{
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button confirmButton;

    private Action callback;

    void Start()
    {
        confirmButton.onClick.AddListener(updateCurrent);
        cancelButton.onClick.AddListener(Deactivate);
    }

    /// <summary>
    /// Replaces any earlier callback; passing null makes confirm only close.
    /// </summary>
    public void SetRemoveData(Action callbackFunction = null)
    {
        callback = callbackFunction;
    }
    
    void updateCurrent()
    {
        if (callback != null)
        {
            callback();
        }
        
        Deactivate();
    }
}
