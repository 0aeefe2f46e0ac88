/*
 * Shows one person's name and percentage and sets the send button. When the flag is false the
 * button cannot be pressed and reads ALREADY SENT.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendThanksNode : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text percentText;
    [SerializeField]
    private Button sendButton;
    [SerializeField]
    private Text sendText;

    public void SetData(string firstname, string lastname, float percent)
    {
        nameText.text = firstname + " " + lastname;
        // Uses default float formatting, so 12.5 shows as 12.5%, and the decimal separator follows
        // the current culture.
        percentText.text = percent.ToString() + "%";
    }

    public void SetButtonDisable(bool isEnable)
    {
        sendButton.interactable = isEnable;
        sendText.text = isEnable ? "SEND THANKS" : "ALREADY SENT";
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
