/*
 * Shows the TV rights cards and handles signing and cancelling one. Cards are gathered once and
 * wired to both handlers. On enable with nothing signed, TVRightsHelper availability makes each
 * card open or locked; with an option signed, only that card is shown signed with a cancel button.
 * Signing and cancelling each show the loader, call TVRightsHelper, rebuild every card's mode,
 * hide the loader and refresh the top menu notifications.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinanceTVRightContent : MonoBehaviour
{
    [SerializeField] private ToggleGroup cardToggleGroup;
    private List<TVRightContentNode> nodes = new List<TVRightContentNode>();

    private void OnEnable()
    {
        // First enable only; this keeps both listeners from being added again on each later
        // enable.
        if (nodes.Count == 0)
        {
            nodes.AddRange(GetComponentsInChildren<TVRightContentNode>());
            foreach (TVRightContentNode node in nodes)
            {
                node.OnSigned.AddListener(OnSigned);
                node.OnUnsigned.AddListener(OnUnsigned);
            }
        }

        TVRightOption signedOption = Singleton<UserManager>.Instance.ClubData.CurrentTVRightOption;
        // Same rule the cancel callback applies, so a reopened page matches the state OnUnsigned
        // leaves behind.
        if (signedOption == TVRightOption.None)
        {
            foreach (TVRightContentNode node in nodes)
            {
                node.SetContent(TVRightsHelper.IsOptionAvailable(node.Option) ? FinanceContentNode.FinanceMode.Unsigned : FinanceContentNode.FinanceMode.Lock);
            }
        }
        else
        {
            foreach (TVRightContentNode node in nodes)
            {
                node.SetContent(node.Option == signedOption ? FinanceContentNode.FinanceMode.SignedWithUnsignButton : FinanceContentNode.FinanceMode.Lock);
            }
        }
    }

    private void OnDisable()
    {
        cardToggleGroup.SetAllTogglesOff();
    }

    private void OnSigned(FinanceContentNode signedCard)
    {
        LoaderPopup.Show();

        TVRightContentNode signedNode = (TVRightContentNode)signedCard;

        // A refused register leaves the nodes as they were.
        TVRightsHelper.Register(signedNode.Option, (bool success) =>
        {
            if (!success) { LoaderPopup.Hide(); return; }
            foreach (TVRightContentNode node in nodes)
            {
                node.SetContent(node.Option == signedNode.Option ? FinanceContentNode.FinanceMode.SignedWithUnsignButton : FinanceContentNode.FinanceMode.Lock);
                node.Init();
            }
            LoaderPopup.Hide();
            // Each option's settings table is read under this key to get the token amount that
            // flies to the counter.
            string defaultToken = "DefaultToken";
            int requiredToken;

            // Each listed option flies its token amount from the signed card, with UIManager
            // choosing the icon count from that amount. Any other option flies nothing and calls
            // FinishUpdatingItemsAmount on the top menu instead.
            switch (signedNode.Option)
            {
                case TVRightOption.Dedication:
                    requiredToken = Singleton<DataManager>.Instance.TVRightsSettings.Dedication[defaultToken];
                    UIManager.inst.SetFlyObject(UIManager.IconType.Token, signedCard.GetComponent<RectTransform>(), requiredToken, UIManager.inst.GetProperFlyingObjectAmount(requiredToken));
                    break;

                case TVRightOption.Quick:
                    requiredToken = Singleton<DataManager>.Instance.TVRightsSettings.Quick[defaultToken];
                    UIManager.inst.SetFlyObject(UIManager.IconType.Token, signedCard.GetComponent<RectTransform>(), requiredToken, UIManager.inst.GetProperFlyingObjectAmount(requiredToken));
                    break;

                case TVRightOption.Stability:
                    requiredToken = Singleton<DataManager>.Instance.TVRightsSettings.Stability[defaultToken];
                    UIManager.inst.SetFlyObject(UIManager.IconType.Token, signedCard.GetComponent<RectTransform>(), requiredToken, UIManager.inst.GetProperFlyingObjectAmount(requiredToken));
                    break;

                case TVRightOption.Gamble:
                    requiredToken = Singleton<DataManager>.Instance.TVRightsSettings.Gamble[defaultToken];
                    UIManager.inst.SetFlyObject(UIManager.IconType.Token, signedCard.GetComponent<RectTransform>(), requiredToken, UIManager.inst.GetProperFlyingObjectAmount(requiredToken));
                    break;

                default:
                    TopMenu.Instance.FinishUpdatingItemsAmount();
                    break;
            }

            TopMenu.Instance.Menu.UpdateNotifications(System.TimeSpan.Zero);
        });
    }

    public void OnUnsigned(FinanceContentNode card)
    {
        // Cancelling needs at least TokenForUnregister gold coins. With 4 coins against a cost of
        // 5, the popup shows and no request is sent, while exactly 5 passes.
        if (Singleton<UserManager>.Instance.UserData.goldCoin < Singleton<DataManager>.Instance.TVRightsSettings.TokenForUnregister)
        {
            TopMenu.Instance.Menu.SetBackDropPopupText("Not enough tokens.");
            TopMenu.Instance.Menu.PlayShowBackDropPopup();
            return;
        }

        LoaderPopup.Show();
        TVRightsHelper.Cancel((bool success) =>
        {
            // Cards return to the availability rule used by OnEnable, and each is re-initialised
            // with its new mode.
            foreach (TVRightContentNode node in nodes)
            {
                node.SetContent(TVRightsHelper.IsOptionAvailable(node.Option) ? FinanceContentNode.FinanceMode.Unsigned : FinanceContentNode.FinanceMode.Lock);
                node.Init();
            }

            LoaderPopup.Hide();

            TopMenu.Instance.Menu.UpdateNotifications(System.TimeSpan.Zero);
        });
    }
}
