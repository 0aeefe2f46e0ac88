/*
 * Drives a four-tab transfer screen: each toggle's on state decides whether its content panel is
 * active and whether its label gets the enabled or disabled color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TransferOverviewContent : MonoBehaviour
{
    [SerializeField] private Toggle auctionToggle;
    [SerializeField] private Toggle scoutToggle;
    [SerializeField] private Toggle negotiationToggle;
    [SerializeField] private Toggle recommendationToggle;
    
    [SerializeField] private RectTransform auctionContent;
    [SerializeField] private RectTransform scoutContent;
    [SerializeField] private RectTransform negotationContent;
    [SerializeField] private RectTransform recommendationContent;

    [SerializeField] private Color enabledColor; 
    [SerializeField] private Color disableColor; 

    private void Start()
    {
        // Start forces the scout tab on, then syncs panels and label colors to the toggles; both
        // sync methods are public and read only the current isOn values, so they can be rerun
        // after any toggle change.
        scoutToggle.isOn = true;
        SetShowContentGroup();
        SetStatusTabColor();
    }

    public void SetShowContentGroup()
    {
        auctionContent.gameObject.SetActive(auctionToggle.isOn);
        scoutContent.gameObject.SetActive(scoutToggle.isOn);
        negotationContent.gameObject.SetActive(negotiationToggle.isOn);
        recommendationContent.gameObject.SetActive(recommendationToggle.isOn);
    }

    public void SetStatusTabColor()
    {
        SetStatusTab(auctionToggle);
        SetStatusTab(scoutToggle);
        SetStatusTab(negotiationToggle);
        SetStatusTab(recommendationToggle);
    }

    private void SetStatusTab(Toggle tab)
    {
        // Colors the first TextMeshProUGUI found on the tab or its children.
        tab.GetComponentInChildren<TextMeshProUGUI>().color = tab.isOn ? enabledColor : disableColor;
    }
}
