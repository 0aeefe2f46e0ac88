/*
 * Fills the Facebook-connected confirmation popup with localized text each time it is enabled, and
 * shows the token reward from FacebookHelper after sprite 0; messageText needs at least two
 * entries.
 */
using TMPro;
using UnityEngine;

public class ConnectFacebookCompletePopup : BasePopup
{
    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI[] messageText;

    [SerializeField]
    private TextMeshProUGUI rewardText;

    public void OnEnable()
    {
        titleText.text = LocalizationManager.Instance.GetText("connected_facebook_complete_title");
        messageText[0].text = LocalizationManager.Instance.GetText("connected_to_facebook");
        messageText[1].text = LocalizationManager.Instance.GetText("connected_facebook_your_reward");
        rewardText.text = "<sprite=0>" + FacebookHelper.FacebookLoginReward["Token"];
    }
}
