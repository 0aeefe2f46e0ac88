/*
 * Holds inspector references for a send-all button, a fanContent container and a node template;
 * Start and Update are empty, so it adds no behaviour beyond BasePopup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SendThanksPopup : BasePopup
{
    [SerializeField]
    private Button sendAllButton;

    [SerializeField]
    private RectTransform fanContent;

    [SerializeField]
    private SendThanksNode sendThankNode;

    void Start()
    {
    }

    private void Update()
    {
    }
}
