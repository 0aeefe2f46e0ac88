/*
 * Drives the offers panel of a player view by switching between groups in response to buttons.
 * Start wires the flow. Setting a selling price opens the provide-offer group, confirming it moves
 * to the accept-offer group and cancelling returns to the auction group. Rejecting or finishing a
 * sale shows the no-offer group. Expandable groups open by being activated and given a "show"
 * animator trigger, and close through a "hide" trigger only.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewOffersContent : MonoBehaviour
{
    [SerializeField] private Button competitorButton1;
    [SerializeField] private Button competitorButton2;
    [SerializeField] private Button competitorButton3;
    [SerializeField] private Button rejectButton;
    [SerializeField] private Button sellingPriceButton;
    [SerializeField] private Button cancelSettingButton;
    [SerializeField] private Button confirmSettingButton;
    [SerializeField] private Button cancelSellButton;
    [SerializeField] private Button confirmSellButton;
    [SerializeField] private RectTransform auctionGroup;
    [SerializeField] private RectTransform provideOfferGroup;
    [SerializeField] private RectTransform acceptOfferGroup;
    [SerializeField] private RectTransform noOfferGroup;

    private void Start()
    {
        rejectButton.onClick.AddListener(ShowNoOfferGroup);
        sellingPriceButton.onClick.AddListener(() => ShowExtendGroup(provideOfferGroup));        
        cancelSettingButton.onClick.AddListener(() =>
        {
            ShowExtendGroup(auctionGroup); HideExtendGroup(provideOfferGroup);
        });
        confirmSettingButton.onClick.AddListener(() =>
        {
            ShowExtendGroup(acceptOfferGroup); HideExtendGroup(provideOfferGroup);
        });
        cancelSellButton.onClick.AddListener(() =>
        {
            // Cancelling and confirming the sale do the same thing here: both return to the
            // no-offer state.
            ShowNoOfferGroup(); HideExtendGroup(acceptOfferGroup);
        });
        confirmSellButton.onClick.AddListener(() =>
        {
            ShowNoOfferGroup(); HideExtendGroup(acceptOfferGroup);
        });

        // Starts with zero competitors: the no-offer group is shown and all three buttons are
        // hidden until SetShowCompetitor gets a real count.
        SetShowCompetitor(0);
    }

    private void Update()
    {

    }

    public void HideProvideOfferGroup()
    {
        provideOfferGroup.gameObject.SetActive(false);
    }

    public void HideAcceptOfferGroup()
    {
        acceptOfferGroup.gameObject.SetActive(false);
    }

    public void HideNoOfferGroup()
    {
        noOfferGroup.gameObject.SetActive(false);
    }

    public void ShowNoOfferGroup()
    {
        noOfferGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Buttons show cumulatively by count. For example, 2 shows buttons 1 and 2 and hides 3, and
    /// counts above 3 show all three. Only exactly 0 shows the no-offer group.
    /// </summary>
    public void SetShowCompetitor(int competitorAmount)
    {
        if (competitorAmount == 0) ShowNoOfferGroup();
        else HideNoOfferGroup();
        competitorButton1.gameObject.SetActive(competitorAmount >= 1);
        competitorButton2.gameObject.SetActive(competitorAmount >= 2);
        competitorButton3.gameObject.SetActive(competitorAmount >= 3);
    }

    private void ShowExtendGroup(RectTransform extendGroup)
    {
        extendGroup.gameObject.SetActive(true);
        // The group needs an Animator; GetComponent returns null otherwise.
        extendGroup.GetComponent<Animator>().SetTrigger("show");
    }

    private void HideExtendGroup(RectTransform extendGroup)
    {
        // The object stays active here; the public Hide methods are what deactivate groups.
        extendGroup.GetComponent<Animator>().SetTrigger("hide");
    }

    private void SetCompetitorButton(Button competitorButton, string firstName, string lastname, decimal money, int token, bool isActive)
    {
        competitorButton.gameObject.SetActive(isActive);
        // Child lookups use these exact hierarchy paths; Transform.Find returns null when a path
        // is missing.
        competitorButton.transform.Find("NameText").GetComponent<Text>().text = firstName + " " + lastname;
        competitorButton.transform.Find("PackGroup/MoneyText").GetComponent<Text>().text = money.FormatNumberToMillions();
        competitorButton.transform.Find("PackGroup/PrizeText").GetComponent<Text>().text = token.ToString();

    }

}
