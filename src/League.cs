/*
 * Shows the league screen with two sub-pages. The loader popup stays up from each enable until
 * both LeagueMatchContent and LeagueStandingContent report not busy, which Update checks every
 * frame. While enabled, the screen registers a top-menu tutorial callback that opens the league
 * rules popup, and it removes that callback on disable. Every sub-page change resets pagination to
 * two pages and updates the top menu subtitle.
 */
using UnityEngine;

public class League : BaseContentCanvas
{
    [SerializeField]
    private ScrollViewNested scrollViewNested;
    bool isBusy;
    
    static League instance;
    public static League Instance => instance;

    void Start()
    {
        instance = this;
        Init();
    }

    void OnDestroy()
    {
        instance = null;
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        TopMenu.Instance.RegisterOnTutorialButtonPressedCallback(OnTutorialButtonPress);

        SetSubPage(0);
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);

        LoaderPopup.Show();
        // Update hides the loader once both contents are idle. OnDisable hides it if the screen is
        // disabled first.
        isBusy = true;
    }

    protected override void OnDisable()
    {
        TopMenu.Instance.UnregisterOnTutorialButtonPressedCallback(OnTutorialButtonPress);
        
        if (isBusy)
        {
            LoaderPopup.Hide();
            isBusy = false;
        }
    }

    void OnTutorialButtonPress()
    {
        UIManager.inst.SpawnPopup("LeagueRulePopup");
    }


    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(2);
        OnChangeSubPage += s =>
        {
            PaginationPanel.inst.SetPaginationPageAmount(2);
            // Every sub-page change resets pagination to two pages and updates the subtitle.
            SetLeagueSubtitle();
        };
    }

    public void SetLeagueSubtitle()
    {
        // Any page other than 1 maps to sub-page 0; for example, currentPage 2 shows sub-page 0.
        if (currentPage != 1)
        {
            SetSubPage(0);
        }
        else
        {
            SetSubPage(1);
        }
    }

    public void SetSubPage(int index)
    {
        PaginationPanel.inst.SetShowCurrentPagination(index);
        // index selects a localization key from pageNames, so it must be 0 or 1 here.
        string pageName = LocalizationManager.Instance.GetText(pageNames[index]);
        TopMenu.Instance.SetSubTitleText(pageName);
    }

    void Update()
    {
        if (!isBusy) return;
        
        if (LeagueMatchContent.Instance.IsBusy || LeagueStandingContent.Instance.IsBusy) return;
        
        isBusy = false;
        LoaderPopup.Hide();
    }
}
