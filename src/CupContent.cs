/*
 * Cup page canvas that exposes itself through a static Instance. It forwards feed data, the daily
 * reward refresh flag and the match-cup query to its child panels. It also switches the tutorial
 * black screens so that one area at a time stays uncovered during the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class CupContent : BaseContentCanvas
{
    public static CupContent Instance;

    [SerializeField]
    private CupMatchesUI cupMatchesUI;
    [SerializeField]
    private CupDailyRewardsContent cupDailyRewardContent;
    [SerializeField]
    private NewsFeedContent newFeedContent;
    [SerializeField]
    private GameObject tutorialBlackScreenMain;
    [SerializeField]
    private GameObject tutorialBlackScreenCupDaily;
    [SerializeField]
    private GameObject tutorialBlackScreenNewsFeed;

    void Awake()
    {
        // Only the first canvas to wake registers; OnDestroy sets Instance back to null so a later
        // one can.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Each time the page opens, pagination is set to zero pages and the top menu subtitle and
        // info button are turned off.
        PaginationPanel.inst.SetPaginationPageAmount(0);
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(false);
    }

    protected override void OnDisable()
    {

    }

    public void SetFeedData(List<CupFeedEntry> feedEntries)
    {
        newFeedContent.LoadData(feedEntries);
    }

    public void SetRefreshDailyCupRewardOnOpenPage(bool set)
    {
        cupDailyRewardContent.SetRefreshOnOpenPage(set);
    }

    public bool isHaveMatchCup()
    {
        return cupMatchesUI.isHaveMatchCup();
    }

    /// <summary>
    /// Reward step: all three black screens are on and the daily reward tutorial group is off; the
    /// highlight itself is left to cupMatchesUI.HightLightReward.
    /// </summary>
    public void HightLightReward()
    {
        tutorialBlackScreenMain.SetActive(true);

        cupMatchesUI.HightLightReward();

        tutorialBlackScreenCupDaily.SetActive(true);
        tutorialBlackScreenNewsFeed.SetActive(true);
        cupDailyRewardContent.SetActiveTutorialGroup(false);
    }

    /// <summary>
    /// Cup field step: the daily reward screen is lifted and its tutorial group turned on, while
    /// the news feed stays covered.
    /// </summary>
    public void HightLightCupField()
    {
        tutorialBlackScreenMain.SetActive(true);

        cupMatchesUI.UnHighLightAll();

        tutorialBlackScreenCupDaily.SetActive(false);
        tutorialBlackScreenNewsFeed.SetActive(true);
        cupDailyRewardContent.SetActiveTutorialGroup(true);
    }

    /// <summary>
    /// News feed step: only the news feed screen is lifted, and the match highlights are cleared.
    /// </summary>
    public void HightLightNewsFeed()
    {
        tutorialBlackScreenMain.SetActive(true);

        cupMatchesUI.UnHighLightAll();

        tutorialBlackScreenCupDaily.SetActive(true);
        tutorialBlackScreenNewsFeed.SetActive(false);
        cupDailyRewardContent.SetActiveTutorialGroup(false);
    }

    public void DisableTutorialCupScreen()
    {
        tutorialBlackScreenMain.SetActive(false);

        cupMatchesUI.DisableTutorialCupScreen();

        tutorialBlackScreenCupDaily.SetActive(false);
        tutorialBlackScreenNewsFeed.SetActive(false);
        cupDailyRewardContent.SetActiveTutorialGroup(false);
    }
}
