/*
 * Finance canvas that shows its four content panels in stages behind a loader. On enable it
 * initializes once, shows the loader and starts a coroutine that activates each panel 0.1 seconds
 * apart. The coroutine then waits for the overview panel to stop being busy, enables the nested
 * scroll and the snap, and finally sets the sub-page and hides the loader. Disabling while isBusy
 * is set stops the coroutine and hides the loader. Pagination is fixed at four sub-pages.
 */
using System.Collections;
using UnityEngine;

public class Finance : BaseContentCanvas
{
    [SerializeField]
    FinanceOverviewContent financeOverviewContent;
    [SerializeField]
    FinanceTVRightContent financeTVRightContent;
    [SerializeField]
    FinanceSponsorContent financeSponsorContent;
    [SerializeField]
    FinanceTicketBonusContent financeTicketBonusContent;

    /// <summary>
    /// Initialization is deferred from Start to the first OnEnable, and base.Init runs only while
    /// this is false.
    /// </summary>
    private bool isInitialized;
    private bool isBusy;

    void Start()
    {

    }

    protected override void OnEnable()
    {
        // Runs before Init, so on the first enable the base page reset is skipped and only the
        // pagination registration happens.
        base.OnEnable();

        if (!isInitialized)
        {
            base.Init();
            isInitialized = true;
        }

        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);

        // The loader is shown only if it is not already active.
        isBusy = true;
        if (!LoaderPopup.IsActive())
            LoaderPopup.Show();

        StartCoroutine(PopulateAndDisplayDataCoroutine());
    }

    protected override void OnDisable()
    {
        if (isBusy)
        {
            StopAllCoroutines();
            LoaderPopup.Hide();
            isBusy = false;
        }
    }

    /// <summary>
    /// The scroll components are enabled only after every panel is active and the overview panel
    /// has finished, and one more short wait comes before the subtitle is set.
    /// </summary>
    IEnumerator PopulateAndDisplayDataCoroutine()
    {
        yield return new WaitForSeconds(0.1f);

        financeOverviewContent.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        financeTVRightContent.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        financeSponsorContent.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        financeTicketBonusContent.gameObject.SetActive(true);

        yield return new WaitWhile(() => financeOverviewContent.IsBusy);

        ScrollViewNested scrollViewNested = GetComponent<ScrollViewNested>();
        scrollViewNested.enabled = true;

        ScrollRectSnap scrollRectSnap = GetComponent<ScrollRectSnap>();
        scrollRectSnap.enabled = true;

        yield return new WaitForSeconds(0.1f);

        SetSubPage(currentPage);
        LoaderPopup.Hide();
    }

    #region Page
    /// <summary>
    /// Uses a fixed count of four pages that ignores the snap's page count, and refreshes the
    /// subtitle on every page change.
    /// </summary>
    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(4);
        OnChangeSubPage += (s) =>
        {
            PaginationPanel.inst.SetPaginationPageAmount(4);
            SetFinanceSubtitle();
        };
    }

    public void SetFinanceSubtitle()
    {
        SetSubPage(currentPage);
    }

    /// <summary>
    /// index must be a valid position in pageNames.
    /// </summary>
    public void SetSubPage(int index)
    {
        PaginationPanel.inst.SetShowCurrentPagination(index);
        string subTitle = LocalizationManager.Instance.GetText(pageNames[index]);
        TopMenu.Instance.SetSubTitleText(subTitle);
    }
    #endregion
    void Update()
    {

    }
}
