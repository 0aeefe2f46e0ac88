/*
 * Sets up one TV rights card each time it is enabled. For Gamble it first shows an unavailable
 * message when sponsorship is locked or LeadDay[1] is 4 or less. It then reads the option's unlock
 * level from TVRightsSettings and shows either the sign label or a LEVEL n lock. Nothing runs
 * while SponsorshipDetails is null, even though the level comes from TVRightsSettings.
 */
using UnityEngine;
using TMPro;
public class TVRightContentNode : FinanceContentNode {

    public TVRightOption Option;

    private void OnEnable(){
        Init();
    }

    public void Init() {
        if (DataManager.Instance.SponsorshipDetails != null) {
            var tvRightsConfig = DataManager.Instance.TVRightsSettings;
            var sponsorshipData = DataManager.Instance.SponsorshipDetails;

            //Gamble
            if (Option == TVRightOption.Gamble) {
                // For example, a LeadDay[1] of 4 shows the unavailable text and 5 does not.
                if(sponsorshipData.isLock || sponsorshipData.LeadDay[1] <= 4) {
                    descriptionText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.gamble_unavailable);
                    descriptionText.gameObject.SetActive(true);
                    signText.gameObject.SetActive(false);
                    lockIcon.gameObject.SetActive(false);
                }
            }

            // Each case reads the UnlockLv key from that option's settings table; an option
            // outside the four cases keeps level 1.
            int level = 1;
            switch (Option) {
                case TVRightOption.Stability:
                    level = tvRightsConfig.Stability["UnlockLv"];
                    break;

                case TVRightOption.Dedication:
                    level = tvRightsConfig.Dedication["UnlockLv"];
                    break;

                case TVRightOption.Gamble:
                    level = tvRightsConfig.Gamble["UnlockLv"];
                    break;

                case TVRightOption.Quick:
                    level = tvRightsConfig.Quick["UnlockLv"];
                    break;
            }

            if (UserManager.Instance.ClubData.ClubLevel >= level) {
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.sign);
            } else {
                descriptionText.gameObject.SetActive(false);
                signText.gameObject.SetActive(true);
                signText.text = "LEVEL " + level.ToString();
                SetContent(FinanceContentNode.FinanceMode.Lock);
            }

            // A visible signature overrides the label with the signed text.
            if (signatureImage.gameObject.activeSelf) {
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.signed);
            }
        }        
    }
}
