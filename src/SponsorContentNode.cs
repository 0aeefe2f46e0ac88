/*
 * Fills one sponsorship card each time it is enabled, using DataManager's sponsorship details. It
 * chooses a sign, signed or level-lock label from the club level, the option's unlock level and
 * whether the signature image is shown, then fills the cash and duration texts. Nothing changes
 * while the details are null.
 */
using UnityEngine;
using TMPro;

public class SponsorContentNode : FinanceContentNode {

    public SponsorshipOption Option;

    [SerializeField] private TextMeshProUGUI CashAmountText;
    [SerializeField] private TextMeshProUGUI CashAmountBackText;
    [SerializeField] private TextMeshProUGUI DurationAmountBackText;

    private void OnEnable(){
        Init();
    }

    public void Init(){

        if( DataManager.Instance.SponsorshipDetails != null) {

            var sponsorshipData = DataManager.Instance.SponsorshipDetails;

            if(sponsorshipData.isLock) {
                descriptionText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.sponsor_unavailable);
                descriptionText.gameObject.SetActive(true);
                signText.gameObject.SetActive(false);
                lockIcon.gameObject.SetActive(false);
            }

            // The option's enum value indexes UnlockLv, Money and LeadDay, so each of those arrays
            // needs an entry for every option.
            int level = sponsorshipData.UnlockLv[(int)Option];

            if( UserManager.Instance.ClubData.ClubLevel >= level ) {
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.sign);
            }
            else {
                descriptionText.gameObject.SetActive(false);
                signText.gameObject.SetActive(true);
                signText.text = "LEVEL " + level.ToString();
                SetContent(FinanceContentNode.FinanceMode.Lock);
            }

            // Checked after the level test, so a visible signature replaces either label with the
            // signed text.
            if(signatureImage.gameObject.activeSelf) {
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.signed);
            }

            // The seasonal card shows entry 1 of Money times entry 1 of LeadDay on its front, and
            // other cards show their duration on the back instead. For example, money 200000 over
            // 5 days gives 1000000 before FormatNumberToMillions.
            if( Option == SponsorshipOption.Seasonal) {
                CashAmountText.text = (sponsorshipData.Money[1] * sponsorshipData.LeadDay[1]).FormatNumberToMillions();
            }
            else {
                DurationAmountBackText.text = "Duration: " + sponsorshipData.LeadDay[(int)Option].ToString() + " day(s)";            
            }
            CashAmountBackText.text = (sponsorshipData.Money[(int)Option] * sponsorshipData.LeadDay[(int)Option]).FormatNumberToMillions();
        }
    }
}
