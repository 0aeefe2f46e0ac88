/*
 * Drives the home screen's league card, which switches between a loading view, an in-season view
 * and an off-season view. SetMatchSeasonLoading shows the spinner. Either SetPosition, for a
 * league standing, or SetNonePosition, for the off-season, then hides it and fills the card.
 * SetSeasonDay only updates the day number, so it can be called alongside SetPosition. The league
 * button opens the league page.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HomeSeasonContent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI currentDay;
    [SerializeField] private TextMeshProUGUI currentPositionText;
    [SerializeField] private TextMeshProUGUI currentThText;
    [SerializeField] private TextMeshProUGUI currentTitleText;
    [SerializeField] private Button GoToLeagueButton;
    [SerializeField] private RectTransform loadingContent;
    [SerializeField] private RectTransform leagueGroup;
    [SerializeField] private RectTransform dayGroup;
    [SerializeField] private TextMeshProUGUI leagueTitleText;

    private void Start()
    {
        // Opens the league page first and then hides the main menu.
        GoToLeagueButton.onClick.AddListener(() =>
        {
            TopMenu.Instance.Menu.OpenPage("league");
            TopMenu.Instance.Menu.HideMainMenu();
        });
        PrepareLocalization();
    }
    /// <summary>
    /// Both labels start as "LEAGUE"; titleText is replaced later by SetPosition or
    /// SetNonePosition.
    /// </summary>
    private void PrepareLocalization()
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;

        titleText.text = localizationManager.GetText(LocalizationKeys.Menu.league).ToUpper();
        leagueTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.league).ToUpper();
    }
    /// <summary>
    /// Leaves dayGroup and the position texts as they were; only the loading panel and league group
    /// are switched.
    /// </summary>
    public void SetMatchSeasonLoading()
    {
        loadingContent.gameObject.SetActive(true);
        leagueGroup.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the full in-season layout, which reverses everything SetNonePosition hides, and writes
    /// the standing with an English ordinal suffix.
    /// </summary>
    public void SetPosition(int currentPosition)
    {
        // The title changes from the league label to the season-day label when a standing is
        // shown.
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Time.season_day);

        dayGroup.gameObject.SetActive(true);

        loadingContent.gameObject.SetActive(false);
        leagueGroup.gameObject.SetActive(true);
        currentThText.gameObject.SetActive(true);
        currentTitleText.gameObject.SetActive(true);

        currentPositionText.text = currentPosition.ToString();

        // Only 1, 2 and 3 get special suffixes; every other value, including 0, negatives, 11 and
        // 21, gets "th". For example, 4 shows as "4" followed by "th".
        if (currentPosition == 1)
        {
            currentThText.text = "st";
        }
        else if (currentPosition == 2)
        {
            currentThText.text = "nd";
        }
        else if (currentPosition == 3)
        {
            currentThText.text = "rd";
        }
        else
        {
            currentThText.text = "th";
        }
    }
    /// <summary>
    /// Off-season layout: hides the day group and the suffix and title texts, and shows a dash
    /// instead of a position.
    /// </summary>
    public void SetNonePosition()
    {
        dayGroup.gameObject.SetActive(false);

        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Time.off_season);

        loadingContent.gameObject.SetActive(false);
        leagueGroup.gameObject.SetActive(true);

        // Written even though dayGroup is hidden, so a stale day number is not left behind.
        currentDay.text = "0";
        currentPositionText.text = "-";
        currentThText.gameObject.SetActive(false);
        currentTitleText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only writes the number; it does not change which groups are visible.
    /// </summary>
    public void SetSeasonDay(int day)
    {
        currentDay.text = day.ToString();
    }
}
