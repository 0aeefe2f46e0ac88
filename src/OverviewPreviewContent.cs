/*
 * Drives a pre-match overview screen that compares a home and an away club. Per-side setters fill
 * the emblem, quality, manager, fame badge, recent results and compare-button handlers. Shared
 * setters fill match info, three stat bars and the field formation. The field shows either the
 * powerplay or the regular formations depending on isPowerPlay, which the two toggle buttons flip
 * before calling RefreshDisplayedPlayersOnFieldPositions; that refresh also recolors the field
 * outline and shows a timed status popup. SetPrimaryColor stores the team colors that SetStatBar
 * reads, so it has to run before SetStatData for the bars to get the right colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OverviewPreviewContent : MonoBehaviour
{
    [SerializeField] private SetEmblemTemplate homeEmblemImage;
    [SerializeField] private TextMeshProUGUI homeClubNameText;
    [SerializeField] private Text homePercentText;
    [SerializeField] private QualityStarGroup homeQuality;
    [SerializeField] private Image homeManagerImage;
    [SerializeField] private Text homeManagerNameText;
    [SerializeField] private Text homeManagerLastnameText;
    [SerializeField] private RectTransform homeTeamHistory;
    [SerializeField] private Button homeEmblemButton;
    [SerializeField] private ClubFameBadge homeClubFameBadge;

    [SerializeField] private SetEmblemTemplate awayEmblemImage;
    [SerializeField] private TextMeshProUGUI awayClubNameText;
    [SerializeField] private Text awayPercentText;
    [SerializeField] private QualityStarGroup awayQuality;
    [SerializeField] private Image awayManagerImage;
    [SerializeField] private Text awayManagerNameText;
    [SerializeField] private Text awayManagerLastnameText;
    [SerializeField] private RectTransform awayTeamHistory;
    [SerializeField] private Button awayEmblemButton;
    [SerializeField] private ClubFameBadge awayClubFameBadge;

    [SerializeField] private Text leagueTypeText;
    [SerializeField] private Text matchDateText;
    [SerializeField] private Text matchTimeText;

    [SerializeField] private RectTransform NRRStatBar;
    [SerializeField] private RectTransform BatsmenStatBar;
    [SerializeField] private RectTransform FieldersStatBar;

    [SerializeField] private Slider fieldSlider;
    [SerializeField] private CricketField fieldArea;

    /// <summary>
    /// Indexed 0 to 3 by SetMatchHistory as win, draw, loss and empty slot, so both lists need at
    /// least four entries.
    /// </summary>
    [SerializeField] private List<Color> historyColor;
    [SerializeField] private List<string> historyText;

    [SerializeField] private RectTransform StatusPopup;
    /// <summary>
    /// How long, in seconds, the mode status popup stays visible before PlayAnimationSequence hides
    /// it.
    /// </summary>
    [SerializeField] private float waitSeconds;

    [SerializeField] private Color powerPlayColor;
    [SerializeField] private Color regularColor;
    [SerializeField] private Button powerPlayButton;
    [SerializeField] private Button regularButton;
    [SerializeField] private Sprite defaultProfileImage;

    /// <summary>
    /// Null until SetFieldPosition stores them; SetFieldPositions passes whichever pair matches the
    /// current mode.
    /// </summary>
    private List<string> homeFormationRegular;
    private List<string> homeFormationPowerplay;
    private List<string> awayFormationRegular;
    private List<string> awayFormationPowerplay;


    [SerializeField] private Image fieldOutline;
    [SerializeField] private ScrollRect scrollContent;
    /// <summary>
    /// Filled by SetPrimaryColor and read by SetStatBar for the away background and home fill.
    /// </summary>
    private Color homeColor;
    private Color awayColor;

    /// <summary>
    /// Starts in powerplay mode, so the first SetFieldPosition call shows the powerplay formations.
    /// </summary>
    private bool isPowerPlay = true;
    /// <summary>
    /// The powerplay button is visible only in powerplay mode, so clicking it switches to regular;
    /// the regular button does the reverse. Each click then redraws the field and shows the popup.
    /// </summary>
    private void Start()
    {
        powerPlayButton.onClick.RemoveAllListeners();
        powerPlayButton.onClick.AddListener(() => {

            isPowerPlay = false;
            RefreshDisplayedPlayersOnFieldPositions();
        });

        regularButton.onClick.RemoveAllListeners();
        regularButton.onClick.AddListener(() => {

            isPowerPlay = true;
            RefreshDisplayedPlayersOnFieldPositions();
        });
    }
    /// <summary>
    /// Shows the button that leads to the other mode, tints the outline with the current mode's
    /// color and redraws the formations. Passing false skips the popup and the toggle sound.
    /// </summary>
    public void RefreshDisplayedPlayersOnFieldPositions(bool displayStatusPopup = true)
    {
        powerPlayButton.gameObject.SetActive(isPowerPlay);
        regularButton.gameObject.SetActive(!isPowerPlay);
        Color defineColor = regularColor;

        if (isPowerPlay)
        {
            defineColor = powerPlayColor;
        }

        fieldOutline.color = defineColor;
       
        SetFieldPositions();
        if (displayStatusPopup)
        {
            ShowStatusPopup();
            SoundManager.Instance.Play("toggle");
        }
    }

    /// <summary>
    /// A popup coroutine stopped mid-wait would never reach its hide step, so the popup is hidden
    /// here explicitly.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        StatusPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scrolls to the top (1 is the top for verticalNormalizedPosition), sets the slider to 1 and
    /// asks the field to skip its hiding delay.
    /// </summary>
    public void SetInitState()
    {
        scrollContent.verticalNormalizedPosition = 1f;
        fieldSlider.value = 1;
        fieldArea.SkipHidingWaitTime();
    }

    /// <summary>
    /// Stores all four formations at once so a later mode toggle can redraw without new data, then
    /// draws the current mode's pair.
    /// </summary>
    public void SetFieldPosition( List<string> homeRegularPositions, List<string> homePowerplayPositions,List<string> awayRegularPositions, List<string> awayPowerplayPositions)
    {
        homeFormationRegular = homeRegularPositions;
        homeFormationPowerplay = homePowerplayPositions;
        awayFormationRegular = awayRegularPositions;
        awayFormationPowerplay = awayPowerplayPositions;

        SetFieldPositions();
    }

    private void SetFieldPositions()
    {
        if (isPowerPlay)
            fieldArea.SetData(homeFormationPowerplay, awayFormationPowerplay);
        else
            fieldArea.SetData(homeFormationRegular, awayFormationRegular);

    }

    public void SetHomeTeamData(ClubEmblemData emblemData, float CA, string managerFirstName, string managerLastName, string managerFacebookID,string clubName)
    {
        SetTeamData(emblemData, CA, managerFirstName, managerLastName, managerFacebookID, clubName, homeEmblemImage, homePercentText, homeManagerNameText, homeManagerLastnameText, homeManagerImage, homeClubNameText, homeQuality);
    }

    public void SetAwayTeamData(ClubEmblemData emblemData, float CA, string managerFirstName, string managerLastName, string managerFacebookID, string clubName)
    {
        SetTeamData(emblemData, CA, managerFirstName, managerLastName, managerFacebookID, clubName, awayEmblemImage, awayPercentText, awayManagerNameText, awayManagerLastnameText, awayManagerImage, awayClubNameText, awayQuality);
    }

    public void SetHomeClubFameData(string clubTier,long worldRanking)
    {
        homeClubFameBadge.SetClubFameBadge(clubTier,worldRanking);
    }

    public void SetAwayClubFameData(string clubTier, long worldRanking)
    {
        awayClubFameBadge.SetClubFameBadge(clubTier,worldRanking);
    }

    public void SetHomeClubFameData(long clubFame,long worldRanking)
    {
        homeClubFameBadge.SetClubFameBadge(DataManager.Instance.GetClubTier(clubFame),worldRanking);
    }

    public void SetAwayClubFameData(long clubFame, long worldRanking)
    {
        awayClubFameBadge.SetClubFameBadge(DataManager.Instance.GetClubTier(clubFame),worldRanking);
    }

    /// <summary>
    /// AddListener stacks on existing handlers, so ResetHomeButton should run first; otherwise one
    /// click calls CompareClubs once per stacked listener. Both emblem buttons pass the IDs in
    /// home, away order.
    /// </summary>
    public void SetHomeClubCompareButton(Guid homeClubID, Guid awayClubID)
    {
        homeEmblemButton.onClick.AddListener(() => {
            ClubCompareData.CompareClubs(homeClubID, awayClubID);
        });
    }

    public void SetAwayClubCompareButton(Guid homeClubID, Guid awayClubID)
    {
        awayEmblemButton.onClick.AddListener(() => {
            ClubCompareData.CompareClubs(homeClubID, awayClubID);
        });
    }

    public void ResetHomeButton()
    {
        homeEmblemButton.onClick.RemoveAllListeners();
    }
    public void ResetAwayButton()
    {
        awayEmblemButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Fills one side's panel: emblem, quality percent and stars from CA, and localized manager and
    /// club names. A non-empty Facebook ID hands the picture to ProfilePicture; an empty or null
    /// one puts back the default sprite.
    /// </summary>
    private void SetTeamData(ClubEmblemData emblemData, float CA, string managerFirstName, string managerLastName, string managerFacebookID, string clubName, SetEmblemTemplate emblemImage, Text percentText, Text firstNameText, Text lastNameText, Image managerImage, Text clubNameTxt, QualityStarGroup starGroup)
    {
        emblemImage.SetEmblemPattern(emblemData);
        percentText.text = QualityUtil.GetQualityPercent(CA).FormatPercent1Point();
        starGroup.SetQuality(CA);

        LocalizeUtil.SetText(firstNameText, managerFirstName);
        LocalizeUtil.SetText(lastNameText, managerLastName);
        LocalizeUtil.SetText(clubNameTxt, clubName);
        if (!string.IsNullOrEmpty(managerFacebookID))
        {
            managerImage.GetComponent<ProfilePicture>().SetFacebookID(managerFacebookID);
        }
        else
        {
            managerImage.sprite = defaultProfileImage;
        }
    }
    /// <summary>
    /// The home and away wrappers pass TextMeshProUGUI club name fields, so overload resolution
    /// takes this version, which sets the club name directly with SetText instead of through
    /// LocalizeUtil.
    /// </summary>
    private void SetTeamData(ClubEmblemData emblemData, float CA, string managerFirstName, string managerLastName, string managerFacebookID, string clubName, SetEmblemTemplate emblemImage, Text percentText, Text firstNameText, Text lastNameText, Image managerImage, TextMeshProUGUI clubNameTxt, QualityStarGroup starGroup)
    {
        emblemImage.SetEmblemPattern(emblemData);
        percentText.text = QualityUtil.GetQualityPercent(CA).FormatPercent1Point();
        starGroup.SetQuality(CA);

        LocalizeUtil.SetText(firstNameText, managerFirstName);
        LocalizeUtil.SetText(lastNameText, managerLastName);
        clubNameTxt.SetText(clubName);
        if (!string.IsNullOrEmpty(managerFacebookID))
        {
            managerImage.GetComponent<ProfilePicture>().SetFacebookID(managerFacebookID);
        }
        else
        {
            managerImage.sprite = defaultProfileImage;
        }
    }



    /// <summary>
    /// The league label gets a color for its competitive type and a localized text keyed by the
    /// enum name. The date shows as day/month/two-digit year and the time in 12-hour form with an
    /// AM/PM designator from the current culture.
    /// </summary>
    public void SetMatchData(DateTime matchDateTime, CompetitiveType type)
    {
        leagueTypeText.color = ColorUtil.GetCompetitiveColor(type);
        LocalizeUtil.Localize(leagueTypeText, type.ToString());
        matchDateText.text = string.Format("{0:dd/MM/yy}", matchDateTime);
        matchTimeText.text = string.Format("{0:hh:mm tt}", matchDateTime);
    }

    /// <summary>
    /// The parse results are ignored; the parsed colors are kept for the stat bars, while the field
    /// receives the raw strings.
    /// </summary>
    public void SetPrimaryColor(string home, string away)
    {
        ColorUtility.TryParseHtmlString(home, out homeColor);
        ColorUtility.TryParseHtmlString(away, out awayColor);

        fieldArea.SetPrimaryColor(home, away);
    }

    public void SetStatData(float homeNetRR, float homeBatmenCA, float homeFielderCA, float awayNetRR, float awayBatmenCA, float awayFielderCA)
    {
        // NRR can be negative: a non-positive total falls back to an even 50/50 split, and a share past
        // 0 or 1 (one side negative) is held at that end. Example: 1.2 and 0.8 give 0.6 for home.
        float totalRR = homeNetRR + awayNetRR;
        float NetRRPercent = totalRR > 0 ? Mathf.Clamp01(homeNetRR / totalRR) : 0.5f;
        SetStatBar(NRRStatBar, NetRRPercent);

        // Home share of the combined rating, for example 60 and 40 give 0.6.
        float batmenCAPercent = homeBatmenCA / (homeBatmenCA + awayBatmenCA);
        SetStatBar(BatsmenStatBar, batmenCAPercent);

        float fielderCAPercent = homeFielderCA / (homeFielderCA + awayFielderCA);
        SetStatBar(FieldersStatBar, fielderCAPercent);
    }

    /// <summary>
    /// The bar background takes the away color and the HomeBar fill takes the home color, so the
    /// filled fraction reads as the home share.
    /// </summary>
    private void SetStatBar(RectTransform statBar, float homePercent)
    {
        statBar.Find("Bar").GetComponent<Image>().color = awayColor;
        // The fill is held between 0.005 and 0.995 so that a sliver of each color always stays
        // visible; for example, 0.999 draws as 0.995.
        if (homePercent >= 0.995f)
        {
            statBar.Find("Bar/HomeBar").GetComponent<Image>().fillAmount = 0.995f;            
        }
        else if (homePercent <= 0.005f)
        {
            statBar.Find("Bar/HomeBar").GetComponent<Image>().fillAmount = 0.005f;
        }
        else
        {
            statBar.Find("Bar/HomeBar").GetComponent<Image>().fillAmount = homePercent;
        }

        statBar.Find("Bar/HomeBar").GetComponent<Image>().color = homeColor;
        // Both labels use the unclamped share, so the text can read a value that the clamped fill
        // does not show exactly.
        statBar.Find("AwayText").GetComponent<Text>().text = (1 - homePercent).FormatPercent1Point();
        statBar.Find("HomeText").GetComponent<Text>().text = homePercent.FormatPercent1Point();
    }
    public void SetHomeHistory(List<MatchResult> history)
    {
        SetMatchHistory(history, homeTeamHistory, false);
    }

    public void SetAwayHistory(List<MatchResult> history)
    {
        SetMatchHistory(history, awayTeamHistory, true);
    }

    /// <summary>
    /// Shows the newest results first. Home fills children from index 0 upward, and away (inverse)
    /// fills from the last child downward, so the two rows mirror each other.
    /// </summary>
    private void SetMatchHistory(List<MatchResult> history, RectTransform historyGroup, bool inverse)
    {
        // Only as many results as there are child slots are shown. Example: 7 results and 5 slots
        // show history[6] down to history[2].
        int historyCount = Mathf.Min(history.Count, historyGroup.childCount);

        var historyIndex = history.Count - 1;
        for (int historyDisplayIndex = 0; historyDisplayIndex < historyCount; historyDisplayIndex++)
        {
            MatchResult result = history[historyIndex--];

            // With 5 slots, inverse display position 0 maps to child 4 and position 4 maps to
            // child 0.
            int index = inverse ? historyGroup.childCount - historyDisplayIndex - 1 : historyDisplayIndex;
            Transform historyTransform = historyGroup.GetChild(index);

            // A result value that matches no case keeps the slot's previous text and color, but
            // the slot is still activated below.
            switch (result)
            {
                case MatchResult.WinNormal:
                case MatchResult.WinTie:
                case MatchResult.WinBye:
                    historyTransform.GetComponentInChildren<Text>().text = historyText[0];
                    historyTransform.GetComponent<Image>().color = historyColor[0];
                    break;
                case MatchResult.Draw:
                    historyTransform.GetComponentInChildren<Text>().text = historyText[1];
                    historyTransform.GetComponent<Image>().color = historyColor[1];
                    break;
                case MatchResult.Lose:
                    historyTransform.GetComponentInChildren<Text>().text = historyText[2];
                    historyTransform.GetComponent<Image>().color = historyColor[2];
                    break;
            }
            historyTransform.gameObject.SetActive(true);
        }
        // Slots with no result get the fourth, empty-slot text and color; their active state is
        // left unchanged.
        for (int historyDisplayIndex = historyCount; historyDisplayIndex < historyGroup.childCount; historyDisplayIndex++)
        {
            int index = inverse ? historyGroup.childCount - historyDisplayIndex - 1 : historyDisplayIndex;
            Transform historyTransform = historyGroup.GetChild(index);
            historyTransform.GetComponentInChildren<Text>().text = historyText[3];            
            historyTransform.GetComponent<Image>().color = historyColor[3];
        }
    }

    /// <summary>
    /// Stopping every coroutine on this component first lets repeated toggles restart the popup
    /// timer instead of an older run hiding it early.
    /// </summary>
    public void ShowStatusPopup()
    {
        StopAllCoroutines();
        StatusPopup.gameObject.SetActive(false);

        StartCoroutine(PlayAnimationSequence());
    }

    /// <summary>
    /// Writes the current mode into the popup's text (found even while inactive), shows it, waits
    /// waitSeconds and hides it.
    /// </summary>
    IEnumerator PlayAnimationSequence()
    {
        var statusText = string.Format(string.Format("You're currently in {0} mode", isPowerPlay ? "POWERPLAY" : "REGULAR"));
        StatusPopup.GetComponentInChildren<Text>(true).text = statusText;
        StatusPopup.gameObject.SetActive(true);
        yield return new WaitForSeconds(waitSeconds);
        StatusPopup.gameObject.SetActive(false);
    }

    public void ResetHomeManagerProfileImage()
    {
        homeManagerImage.sprite = defaultProfileImage;
    }

    public void ResetAwayManagerProfileImage()
    {
        awayManagerImage.sprite = defaultProfileImage;
    }
}
