/*
 * Shows the sponsorship cards and lets the player sign one. On enable it sets each card's mode
 * from the club data: all locked without a league competition, all open while nothing is signed,
 * otherwise only the signed card is shown as signed. Signing goes through SponsorshipHelper, then
 * updates the cards, refreshes the linked overview and plays a money animation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinanceSponsorContent : MonoBehaviour
{
    [SerializeField] private ToggleGroup cardToggleGroup;
    [SerializeField] private FinanceOverviewContent overviewContent;
    private List<SponsorContentNode> nodes = new List<SponsorContentNode>();

    private void OnEnable()
    {
        // Cards are collected and subscribed only on the first enable, so later enables add no
        // duplicate listeners and do not pick up cards added afterwards.
        if (nodes.Count == 0)
        {
            nodes.AddRange(GetComponentsInChildren<SponsorContentNode>());
            foreach (SponsorContentNode node in nodes)
            {
                node.OnSigned.AddListener(OnSigned);
            }
        }

        SponsorshipOption signedOption = Singleton<UserManager>.Instance.ClubData.SponsorshipSigned;

        bool hasLeague = Singleton<UserManager>.Instance.ClubData.Competitives != null && Singleton<UserManager>.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League);
        if (!hasLeague)
        {
            foreach (SponsorContentNode node in nodes)
            {
                node.SetContent(FinanceContentNode.FinanceMode.Lock);
            }
        }
        else if (signedOption == SponsorshipOption.None)
        {
            foreach (SponsorContentNode node in nodes)
            {
                node.SetContent(FinanceContentNode.FinanceMode.Unsigned);
            }
        }
        else
        {
            foreach (SponsorContentNode node in nodes)
            {
                node.SetContent(node.Option == signedOption ? FinanceContentNode.FinanceMode.SignedNormal : FinanceContentNode.FinanceMode.Lock);
            }
        }
    }

    private void OnDisable()
    {
        // Clears the card selection so the page opens with nothing selected next time.
        cardToggleGroup.SetAllTogglesOff();
    }

    private void OnSigned(FinanceContentNode signedCard)
    {
        LoaderPopup.Show();

        // The cast holds because this handler is subscribed only on SponsorContentNode cards.
        SponsorContentNode signedNode = (SponsorContentNode)signedCard;

        SponsorshipHelper.Register(signedNode.Option, () =>
        {
            LoaderPopup.Hide();

            foreach (SponsorContentNode node in nodes)
            {
                node.SetContent(node.Option == signedNode.Option ? FinanceContentNode.FinanceMode.SignedNormal : FinanceContentNode.FinanceMode.Lock);
                node.Init();
            }

            overviewContent.PopulateData();

            // The flying amount is Money times LeadDay for the option. The icon count is 12
            // divided by the option's integer value using integer division, so 3 gives 4 icons and
            // 5 gives 2.
            UIManager.inst.SetFlyObject(UIManager.IconType.Money, signedCard.GetComponent<RectTransform>(),
                (int)Singleton<DataManager>.Instance.SponsorshipDetails.Money[(int)signedNode.Option] * Singleton<DataManager>.Instance.SponsorshipDetails.LeadDay[(int)signedNode.Option], 12 / (int)signedNode.Option);

            TopMenu.Instance.Menu.UpdateNotifications(System.TimeSpan.Zero);
        });
    }
}
