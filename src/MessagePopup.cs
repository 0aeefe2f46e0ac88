/*
 * Fills a BasePopup with a title and message and closes it either when the OK button is pressed or
 * when an optional countdown runs out. Show stores the texts, the close callback and the delay.
 * Update counts the delay down each frame through ReduceNullableFloat. When it reaches zero,
 * Update takes the same path as the OK button, so Deactivate clears the timer and then invokes the
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// For a simple popup that shows a defined message.
/// </summary>
public class MessagePopup : BasePopup
{
    [SerializeField]
    public Button okButton;
    [SerializeField]
    public TextMeshProUGUI title;
    [SerializeField]
    public TextMeshProUGUI message;

    private System.Action callback;
    /// <summary>
    /// Seconds left before the popup closes itself; null means no auto-close, and Update returns at
    /// once while it is null.
    /// </summary>
    private float? delayBeforeAutoClose;
    
    void Start()
    {
        okButton.onClick.AddListener(OkPressed);
    }

    public void Show(string titleText, string messageText, System.Action callbackFunction = null, float? delayBeforeAutoClose = null)
    {
        title.text = titleText;
        message.text = messageText;
        callback = callbackFunction;
        this.delayBeforeAutoClose = delayBeforeAutoClose;
    }

    private void OkPressed()
    {
        Deactivate();
    }

    // OVERRIDE

    public override void Deactivate()
    {
        base.Deactivate();
        
        // Cleared so Update stops counting after the popup closes, whether it closed by button or
        // by timer.
        delayBeforeAutoClose = null;

        if (callback != null)
        {
            callback();
        }
    }

    // UTILITY

    // Will reduce the nullable float and return whether it is now 0 or not
    private bool ReduceNullableFloat(ref float? value, float elapsedTime)
    {
        if (value == null)
        {
            return true;
        }

        float updatedTime = value.Value;

        updatedTime -= elapsedTime;

        // Example: 0.5 left and a 0.7 second frame give -0.2, so the value becomes null and true
        // is returned; 0.5 and 0.2 leave 0.3 and return false.
        if (updatedTime <= 0)
        {
            value = null;
            return true;
        }
        else
        {
            value = updatedTime;
            return false;
        }
    }

    // MonoBehaviour

    void Update()
    {
        if (delayBeforeAutoClose == null)
        {
            return;
        }
        
        float elapsedSeconds = Time.deltaTime;
        bool timerElapsed = ReduceNullableFloat(ref delayBeforeAutoClose, elapsedSeconds);

        // Timer elapsed, close
        if (timerElapsed)
        {
            OkPressed();
        }
    }
}
