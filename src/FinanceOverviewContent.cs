/*
 * Shows a club's finance overview: today and season income and expense rows, two net summaries
 * with sign-coloured backgrounds, and the current balance. Each time the object is enabled it
 * requests the financial records from the network controller. The callback starts a coroutine that
 * reads a FinancialData from the response and hands its fields to the summary, income and expense
 * setters. The isBusy flag ties a request to the page's enabled lifetime. OnDisable clears it,
 * stops the coroutine and hides any loader the request asked for.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;

public class FinanceOverviewContent : MonoBehaviour
{
    /// <summary>
    /// Shape read from the response. The four totals are computed from the six matching fields and
    /// never read from the data, while TodaySummary, SeasonSummary and CurrentBalance are taken as
    /// given.
    /// </summary>
    [System.Serializable]
    public class FinancialData
    {
        public decimal InvestmentToday;
        public decimal TicketSaleToday;
        public decimal CompetitivePrizeToday;
        public decimal TransferOutToday;
        public decimal SponsorshipToday;
        public decimal TraningRewardToday;
        
        public decimal InvestmentSeason;
        public decimal TicketSaleSeason;
        public decimal CompetitivePrizeSeason;
        public decimal TransferOutSeason;
        public decimal SponsorshipSeason;
        public decimal TraningRewardSeason;

        public decimal PlayerWageToday;
        public decimal ContractFeeToday;
        public decimal TransferInToday;
        public decimal WinBonusToday;
        public decimal GroundToday;
        public decimal AgencyFeesToday;

        public decimal PlayerWageSeason;
        public decimal ContractFeeSeason;
        public decimal TransferInSeason;
        public decimal WinBonusSeason;
        public decimal GroundInSeason;
        public decimal AgencyFeesSeason;

        public decimal TodaySummary;
        public decimal SeasonSummary;

        public decimal CurrentBalance;

        /// <summary>
        /// Sum of the six today income fields; for example Investment 100 and TicketSale 50 with
        /// the rest at 0 give 150.
        /// </summary>
        public decimal TotalIncomeToday
        {
            get
            {
                return InvestmentToday + TicketSaleToday + CompetitivePrizeToday + TransferOutToday + SponsorshipToday + TraningRewardToday;
            }
        }

        public decimal TotalIncomeSeason
        {
            get
            {
                return InvestmentSeason + TicketSaleSeason + CompetitivePrizeSeason + TransferOutSeason + SponsorshipSeason + TraningRewardSeason;
            }
        }

        /// <summary>
        /// Includes AgencyFeesToday even though the screen has no agency fee label of its own.
        /// SetExpensesContent folds that value into the win bonus row, so the shown rows still add
        /// up to this total.
        /// </summary>
        public decimal TotalOutcomeToday
        {
            get
            {
                return PlayerWageToday + ContractFeeToday + TransferInToday + WinBonusToday + GroundToday + AgencyFeesToday;
            }
        }

        public decimal TotalOutcomeSeason
        {
            get
            {
                return PlayerWageSeason + ContractFeeSeason + TransferInSeason + WinBonusSeason + GroundInSeason + AgencyFeesSeason;
            }
        }
    }

    [SerializeField] private TextMeshProUGUI todaySummaryText;
    [SerializeField] private UnityEngine.UI.Image todaySummaryBackground;
    [SerializeField] private TextMeshProUGUI seasonSummaryText;
    [SerializeField] private UnityEngine.UI.Image seasonSummaryBackground;
    [SerializeField] private TextMeshProUGUI currentBalanceText;
    [SerializeField] private UnityEngine.UI.Image currentBalanceBackground;
    [SerializeField] private TextMeshProUGUI investmentTodayText;
    [SerializeField] private TextMeshProUGUI investmentSeasonText;
    [SerializeField] private TextMeshProUGUI ticketSalesTodayText;
    [SerializeField] private TextMeshProUGUI ticketSalesSeasonText;
    [SerializeField] private TextMeshProUGUI sponsorshipTodayText;
    [SerializeField] private TextMeshProUGUI sponsorshipSeasonText;
    [SerializeField] private TextMeshProUGUI competitivePrizeTodayText;
    [SerializeField] private TextMeshProUGUI competitivePrizeSeasonText;
    [SerializeField] private TextMeshProUGUI transferOutTodayText;
    [SerializeField] private TextMeshProUGUI transferOutSeasonText;
    [SerializeField] private TextMeshProUGUI totalIncomeTodayText;
    [SerializeField] private TextMeshProUGUI totalIncomeSeasonText;
    [SerializeField] private TextMeshProUGUI playerWageTodayText;
    [SerializeField] private TextMeshProUGUI playerWageSeasonText;
    [SerializeField] private TextMeshProUGUI contractFeeTodayText;
    [SerializeField] private TextMeshProUGUI contractFeeSeasonText;
    [SerializeField] private TextMeshProUGUI transterInTodayText;
    [SerializeField] private TextMeshProUGUI transferInSeasonText;
    [SerializeField] private TextMeshProUGUI winBonusesTodayText;
    [SerializeField] private TextMeshProUGUI winBonusesSeasonText;
    [SerializeField] private TextMeshProUGUI groundTodayText;
    [SerializeField] private TextMeshProUGUI groundSeasonText;
    [SerializeField] private TextMeshProUGUI totalExpensesTodayText;
    [SerializeField] private TextMeshProUGUI totalExpensesSeasonText;
    /// <summary>
    /// Summary background colours: increase for positive values, neutral for exactly zero, decrease
    /// for negative.
    /// </summary>
    [SerializeField] private Color increaseColor;
    [SerializeField] private Color neutralColor;
    [SerializeField] private Color decreaseColor;

    /// <summary>
    /// True from the moment a request is sent until its coroutine finishes or the page is disabled;
    /// a network callback arriving while it is false is dropped.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// Remembers whether the current request asked for the loader popup, so whichever of the
    /// coroutine or OnDisable ends the request can hide it.
    /// </summary>
    private bool showLoading;
    private static FinanceOverviewContent instance;

    public bool IsBusy => isBusy;
    public static FinanceOverviewContent Instance => instance;

    private void Start()
    {
        // Assigned in Start, which Unity runs after the first OnEnable, so Instance is still null
        // during the first PopulateData; OnDestroy clears it again.
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void OnEnable()
    {
        // Every enable refreshes from the backend without the loader popup.
        PopulateData();
    }

    /// <summary>
    /// Ends any request in flight. It hides the loader that request asked for, stops the display
    /// coroutine and clears isBusy, so a late network callback returns without touching the UI.
    /// </summary>
    private void OnDisable()
    {
        if (showLoading)
        {
            LoaderPopup.Hide();
            showLoading = false;
        }
        StopAllCoroutines();
        isBusy = false;
    }

    /// <summary>
    /// Starts an asynchronous refresh; the labels change only once the network callback fires and
    /// the coroutine runs. The popup is shown only if not already active, but showLoading is stored
    /// as passed, so the later Hide runs whenever the loader was requested.
    /// </summary>
    public void PopulateData(bool showLoading = false)
    {
        isBusy = true;
        if (showLoading && !LoaderPopup.IsActive())
        {
            LoaderPopup.Show();
        }
        this.showLoading = showLoading;
        NetworkController.Instance.GetFinancialRecords((success, data) =>
        {
            // Check for conditions
            if (!isBusy)
            {
                return;
            }
            // The callback can arrive after the page is hidden; a coroutine cannot start on an
            // inactive object, so the data is discarded with a warning.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("FinanceOverviewContent: unable to PopulateData from backend because the page is inactive.");
                return;
            }
            StartCoroutine(PopulateDataCoroutine(success, data));
        });
    }

    private IEnumerator PopulateDataCoroutine(bool success, JObject data)
    {
        // Waits one frame before parsing and another before writing the UI, spreading the work
        // over frames.
        yield return null;
        Debug.Log(data);

        // Reads the FinancialData stored under the financialData key of the response.
        var financialData = NetworkResponseHelper.GetData<FinancialData>(NetworkKeys.financialData, data);
        yield return null;

        SetSummaryContent(financialData.TodaySummary, financialData.SeasonSummary);
        SetIncomeContent(
            financialData.InvestmentToday,
            financialData.TicketSaleToday,
            financialData.CompetitivePrizeToday,
            financialData.TransferOutToday,
            financialData.SponsorshipToday,
            financialData.TraningRewardToday,
            financialData.TotalIncomeToday,

            financialData.InvestmentSeason,
            financialData.TicketSaleSeason,
            financialData.CompetitivePrizeSeason,
            financialData.TransferOutSeason,
            financialData.SponsorshipSeason,
            financialData.TraningRewardSeason,
            financialData.TotalIncomeSeason
        );
        SetExpensesContent(
            financialData.PlayerWageToday,
            financialData.ContractFeeToday,
            financialData.TransferInToday,
            financialData.WinBonusToday,
            financialData.GroundToday,
            financialData.AgencyFeesToday,
            financialData.TotalOutcomeToday,

            financialData.PlayerWageSeason,
            financialData.ContractFeeSeason,
            financialData.TransferInSeason,
            financialData.WinBonusSeason,
            financialData.GroundInSeason,
            financialData.AgencyFeesSeason,
            financialData.TotalOutcomeSeason
        );
        // The balance gets no colour; only the two summaries have sign-coloured backgrounds.
        currentBalanceText.text = financialData.CurrentBalance.FormatNumberToMillions();
        if (showLoading)
        {
            LoaderPopup.Hide();
        }

        // Reset both here and in OnDisable, whichever ends the request first.
        this.showLoading = false;
        isBusy = false;
    }

    /// <summary>
    /// Writes both summaries and colours each background by sign. For example, a todaySummary of
    /// -250 gives decreaseColor, 0 gives neutralColor and 1200 gives increaseColor.
    /// </summary>
    public void SetSummaryContent(decimal todaySummary, decimal seasonSummary)
    {
        todaySummaryText.text = todaySummary.FormatNumberToMillions();
        seasonSummaryText.text = seasonSummary.FormatNumberToMillions();

        if (todaySummary == 0)
        {
            todaySummaryBackground.color = neutralColor;
        }
        else if (todaySummary > 0)
        {
            todaySummaryBackground.color = increaseColor;
        }
        else
        {
            todaySummaryBackground.color = decreaseColor;
        }

        if (seasonSummary == 0)
        {
            seasonSummaryBackground.color = neutralColor;
        }
        else if (seasonSummary > 0)
        {
            seasonSummaryBackground.color = increaseColor;
        }
        else
        {
            seasonSummaryBackground.color = decreaseColor;
        }
    }

    public void SetIncomeContent(
        decimal todayInvestment, decimal todayTicketSales, decimal todayCompetitivePrize, decimal todayTransfersOut, decimal todaySponsorship, decimal todayTraningReward, decimal todayTotalIncome,
        decimal seasonInvestment, decimal seasonTicketSales, decimal seasonCompetitivePrize, decimal seasonTransferOut, decimal seasonSponsorship, decimal seasonTraningReward, decimal seasonTotalIncome)
    {
        investmentTodayText.text = todayInvestment.FormatNumberToMillions();
        sponsorshipTodayText.text = todaySponsorship.FormatNumberToMillions();
        competitivePrizeTodayText.text = todayCompetitivePrize.FormatNumberToMillions();
        transferOutTodayText.text = todayTransfersOut.FormatNumberToMillions();
        // The ticket sales label shows training reward plus ticket sales, since there is no
        // training reward label; for example 30 and 70 display as the formatted 100. With this
        // folding, the five labels together cover all six fields that make up the income total.
        ticketSalesTodayText.text = (todayTraningReward + todayTicketSales).FormatNumberToMillions();
        totalIncomeTodayText.text = todayTotalIncome.FormatNumberToMillions();

        investmentSeasonText.text = seasonInvestment.FormatNumberToMillions();
        sponsorshipSeasonText.text = seasonSponsorship.FormatNumberToMillions();
        competitivePrizeSeasonText.text = seasonCompetitivePrize.FormatNumberToMillions();
        transferOutSeasonText.text = seasonTransferOut.FormatNumberToMillions();
        ticketSalesSeasonText.text = (seasonTraningReward + seasonTicketSales).FormatNumberToMillions();
        totalIncomeSeasonText.text = seasonTotalIncome.FormatNumberToMillions();
    }

    public void SetExpensesContent(
        decimal todayPlayerWages, decimal todayContractFees, decimal todayTransferIn, decimal todayWinBonuses, decimal todayGround, decimal todayAgencyFees, decimal todayTotalExpense,
        decimal seasonPlayerWages, decimal seasonContractFees, decimal seasonTransferIn, decimal seasonWinBonuses, decimal seasonGround, decimal seasonAgencyFees, decimal seasonTotalExpense)
    {
        // Every expense value passes true to FormatNumberToMillions, where the income values use
        // its default.
        playerWageTodayText.text = todayPlayerWages.FormatNumberToMillions(true);
        contractFeeTodayText.text = todayContractFees.FormatNumberToMillions(true);
        transterInTodayText.text = todayTransferIn.FormatNumberToMillions(true);
        groundTodayText.text = todayGround.FormatNumberToMillions(true);
        // Agency fees have no label of their own and are added into the win bonus row, which keeps
        // the shown rows summing to todayTotalExpense.
        winBonusesTodayText.text = (todayWinBonuses + todayAgencyFees).FormatNumberToMillions(true);
        totalExpensesTodayText.text = todayTotalExpense.FormatNumberToMillions(true);

        playerWageSeasonText.text = seasonPlayerWages.FormatNumberToMillions(true);
        contractFeeSeasonText.text = seasonContractFees.FormatNumberToMillions(true);
        transferInSeasonText.text = seasonTransferIn.FormatNumberToMillions(true);
        groundSeasonText.text = seasonGround.FormatNumberToMillions(true);
        winBonusesSeasonText.text = (seasonWinBonuses + seasonAgencyFees).FormatNumberToMillions(true);
        totalExpensesSeasonText.text = seasonTotalExpense.FormatNumberToMillions(true);
    }
}
