/*
 * Drives the squad screen as a singleton canvas made of a table page, a tactic page and a
 * sub-squad panel, with a drag-expandable table. Start runs only the base Init; UpdateFunction
 * builds the pages on first use and refreshes their data afterwards. ApplyChanges saves the
 * formation and sub-squad settings, and RevertChanges (also run from OnDisable once initialized)
 * restores the formation, tactic and sub-squad settings. Update keeps the scroll view, table
 * dropdown, subtitle and powerplay buttons in step with the expand state and current page every
 * frame. Short timed popups report the lineup mode, a successful save and an unavailable save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class Squad : BaseContentCanvas
{

    [SerializeField] RectTransform container;
    [SerializeField] RectTransform tablePage;
    [SerializeField] RectTransform tacticPage;
    [SerializeField] public DragExpand TableExpandPage;

    // References
    public TablePage TablePage;
    public TacticPage TacticPage;
    public SubSquadContent SubSquad;

    [SerializeField]
    public bool ShowPowerplayLineup = false;
    private ScrollViewNested scrollView;
    /// <summary>
    /// True while the tutorial is incomplete; it then disables both the expand component and the
    /// scroll view.
    /// </summary>
    private bool disableTableExpandPage = false;

    [SerializeField] RectTransform StatusPopup;
    [SerializeField] RectTransform UnavailablePopup;
    [SerializeField] RectTransform successfulPopup;
    /// <summary>
    /// Seconds the mode status popup stays visible, measured in scaled time.
    /// </summary>
    [SerializeField] float waitSeconds;

    // Tutorial Stuffs
    [SerializeField] RectTransform tutorialLineUp;
    [SerializeField] RectTransform tutorialTactics;
    [SerializeField] RectTransform powerplayButtonGroup;
    [SerializeField] float currentSquadPage;
    /// <summary>
    /// Holds the spawned tutorial overlay; while it is non-null the tutorial button spawns no
    /// other.
    /// </summary>
    private RectTransform tutorial;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static members dereference it directly, so they
    /// need a live Squad.
    /// </summary>
    private static Squad instance;

    private int lastSubPage = 0;

    public static Squad Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Static so that other code can discard unsaved edits. It returns early before Init has run,
    /// because the pages are not built yet. Sorting and dropdown are redrawn only when the table is
    /// active in the hierarchy, but the scroll-rect order flag is raised in every case.
    /// </summary>
    public static void RevertChanges()
    {
        if (instance.isInit == false) { return; }

        TablePage tablePage = instance.TablePage;
        SubSquadContent subSquad = instance.SubSquad;

        // Setting request
        tablePage.ReverseFormationSetting();
        instance.TacticPage.ReverseTacticSetting();
        subSquad.ReverseSubSquadSetting();

        // UI Change
        if (tablePage.gameObject.activeInHierarchy)
        {
            tablePage.ShowLastestSorting();
            tablePage.ShowLatestDropDown();
        }

        instance.TablePage.IsScrollRectOrderUpdated = true;
    }

    /// <summary>
    /// Saves the table's formation and the sub-squad settings through their own save methods.
    /// </summary>
    public static void ApplyChanges()
    {
        instance.TablePage.SaveFormationSetting();
        instance.SubSquad.SaveSubSquadSetting();
    }

    /// <summary>
    /// Flips between the regular and powerplay lineups and repositions every player. Running table
    /// coroutines are stopped before the animation is replayed, so an earlier animation does not
    /// keep running alongside the new one.
    /// </summary>
    public void ToggleShowPowerplay()
    {
        ShowPowerplayLineup = !ShowPowerplayLineup;
        TablePage.UpdateAllPlayerPosition();
        TablePage.StopAllCoroutines();
        TablePage.PlayTableAnimation();
    }

    /// <summary>
    /// The first call builds the pages through Init; later calls only refresh the row and sub-squad
    /// data.
    /// </summary>
    protected override void UpdateFunction()
    {
        if (!isInit)
        {
            Init();
        }
        else
        {
            UpdateSquadData();
        }
    }

    /// <summary>
    /// Sizes both pages to the container's current size before building them, so each page matches
    /// the container's dimensions.
    /// </summary>
    public override void Init()
    {
        base.Init();
        tablePage.sizeDelta = new Vector2(container.sizeDelta.x, container.sizeDelta.y);
        tacticPage.sizeDelta = new Vector2(container.sizeDelta.x, container.sizeDelta.y);
        InitAndUpdate();
    }

    /// <summary>
    /// Builds the table and the sub-squad, updates the tactic field, resets the table to its
    /// defaults, then finishes the update and flags the table's scroll-rect order for a refresh.
    /// </summary>
    private void InitAndUpdate()
    {
        TablePage.InitTable();
        SubSquad.Init();
        TacticPage.UpdateTacticField();
        TablePage.ResetToDefault();
        FinishUpdate();
        TablePage.IsScrollRectOrderUpdated = true;
    }

    private void UpdateSquadData()
    {
        UpdateSquadPageContent();
        FinishUpdate();
    }

    public void UpdateSquadPageContent()
    {
        TablePage.UpdatePlayerRow();
        SubSquad.UpdateData();
        TablePage.ResetToDefault();
    }

    /// <summary>
    /// Registered in Awake, which runs before any Start, so static callers and other objects' Start
    /// methods can reach the instance.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Calls only the base Init and leaves page building to UpdateFunction. Auto-scroll areas are
    /// enabled only once the tutorial is completed, and the success popup's text is localized once
    /// here.
    /// </summary>
    private void Start()
    {
        base.Init();
        scrollView = GetComponent<ScrollViewNested>();

        AutoScrollArea.Enable = TutorialManager.Instance.IsTutorialCompleted;
        TextMeshProUGUI text = successfulPopup.GetComponentInChildren<TextMeshProUGUI>(true);
        text.text = LocalizationManager.Instance.GetText(LocalizationKeys.Sqaud.saved_changes);
    }

    /// <summary>
    /// Each enable instantly closes an expanded table. The expand component is then enabled only if
    /// the tutorial is completed.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        TablePage.ShowNewMatchEngineData(true);

        if (TableExpandPage.IsExpand)
        {
            TableExpandPage.InstantClose();
        }

        TableExpandPage.enabled = !disableTableExpandPage;

        disableTableExpandPage = !TutorialManager.Instance.IsTutorialCompleted;
        TableExpandPage.enabled = !disableTableExpandPage;

        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
    }

    /// <summary>
    /// Spawns a single tutorial overlay under the UI canvas: the tactics overlay on page 1,
    /// otherwise the lineup overlay, unless the table is expanded, in which case nothing is
    /// spawned.
    /// </summary>
    private void OnTutorialButtonPress()
    {
        if (tutorial == null)
        {
            if (currentPage == 1)
            {
                //All tacticsPage tutorials
                tutorial = Instantiate(tutorialTactics, UIManager.inst.canvas.GetComponent<Transform>());
                tutorial.gameObject.SetActive(true);
            }
            else if (currentPage != 1 && !TableExpandPage.IsExpand)
            {
                //All non-tacticsPage tutorials
                tutorial = Instantiate(tutorialLineUp, UIManager.inst.canvas.GetComponent<Transform>());
                tutorial.gameObject.SetActive(true);
            }
        }
    }

    private void Update()
    {
        // Expanding the table is blocked while the top menu is shown or being dragged.
        TableExpandPage.IsDisabled = TopMenu.Instance.Menu.IsShown || TopMenu.Instance.Menu.IsDragging;

        BlockTableInput();
        SetEnableTableDropdown();
        SetSquadSubtitle();
        SetEnablePowerplayButtonGroup();
    }

    /// <summary>
    /// The scroll view is off while the tutorial is unfinished or the table is expanded. Movement
    /// is clamped during an expand drag and elastic otherwise, and it is assigned only when it
    /// changes.
    /// </summary>
    public void BlockTableInput()
    {
        //Disable scrollView while TableExpandPage open or disableTableExpandPage = true
        scrollView.enabled = disableTableExpandPage ? false : !TableExpandPage.IsExpand;

        ScrollRect.MovementType movementType = ShouldClampScrollView() ? ScrollRect.MovementType.Clamped : ScrollRect.MovementType.Elastic;
        if (scrollView.movementType != movementType)
        {
            scrollView.movementType = movementType;
        }
    }

    public void EnableTableExpand()
    {
    }

    /// <summary>
    /// Hidden on the tactics page (1). On other pages it is shown only while the table is
    /// collapsed; while the table is expanded it is left as it is.
    /// </summary>
    private void SetEnablePowerplayButtonGroup()
    {
        if (currentPage == 1)
        {
            powerplayButtonGroup.gameObject.SetActive(false);
        }
        else if (currentPage != 1 && !TableExpandPage.IsExpand)
        {
            powerplayButtonGroup.gameObject.SetActive(true);
        }
    }

    private bool ShouldClampScrollView()
    {
        return TableExpandPage.enabled && TableExpandPage.isDraging;
    }

    public void ShowStatusPopup()
    {
        StartCoroutine(PlayAnimationSequence());
    }

    /// <summary>
    /// Shows the localized mode label (regular or powerplay) for waitSeconds. Because
    /// WaitForSeconds uses scaled time, a zero timeScale keeps the popup up.
    /// </summary>
    IEnumerator PlayAnimationSequence()
    {
        string mode = !ShowPowerplayLineup ? LocalizationKeys.Sqaud.in_mode_regular : LocalizationKeys.Sqaud.in_mode_powerplay;
        var statusText = LocalizationManager.Instance.GetText(mode);
        StatusPopup.GetComponentInChildren<TextMeshProUGUI>(true).text = statusText;

        StatusPopup.gameObject.SetActive(true);

        yield return new WaitForSeconds(waitSeconds);

        StatusPopup.gameObject.SetActive(false);
    }

    public void ShowSaveUnavailablePopup()
    {
        StartCoroutine(ShowSaveUnavailablePopupRoutine());
    }

    /// <summary>
    /// Uses real time, so this popup closes after 1.5 seconds even while timeScale is zero, unlike
    /// the other two popups.
    /// </summary>
    IEnumerator ShowSaveUnavailablePopupRoutine()
    {
        UnavailablePopup.gameObject.SetActive(true);

        yield return new WaitForSecondsRealtime(1.5f);

        UnavailablePopup.gameObject.SetActive(false);
    }

    public void ShowSaveSuccessfulPopup()
    {
        StartCoroutine(PlaySuccessfulPopup());
    }

    IEnumerator PlaySuccessfulPopup()
    {
        successfulPopup.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        successfulPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Get current subsquad settings
    /// </summary>
    /// <returns>A dictionary with key of sub squad page name and value of list of squad id</returns>
    public static Dictionary<string, List<Guid>> GetCurrentSubSquadSetting()
    {
        return instance.SubSquad.GetCurrentSubSquadSetting();
    }

    /// <summary>
    /// Three pager dots. On each sub-page change the count is reapplied and the subtitle is
    /// recomputed from the page and the expand state.
    /// </summary>
    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(3);
        OnChangeSubPage += (s) =>
        {
            PaginationPanel.inst.SetPaginationPageAmount(3);
            SetSquadSubtitle();
        };
    }

    /// <summary>
    /// Maps three logical pages onto two scroll pages: 0 is scroll page 0 with the table expanded,
    /// 1 is scroll page 0 collapsed, and 2 is scroll page 1 collapsed. Nothing happens if no
    /// ScrollRectSnap is attached.
    /// </summary>
    override public void OpenPage(int aPageIndex)
    {
        ScrollRectSnap scroll = this.gameObject.GetComponent<ScrollRectSnap>();
        if (scroll == null)
        {
            return;
        }

        if (aPageIndex == 0)
        {
            TableExpandPage.ToExpand(true);
            StartCoroutine(scroll.OpenPage(0));
            currentSquadPage = 0;
        }
        else if (aPageIndex == 1)
        {
            StartCoroutine(scroll.OpenPage(0));
            TableExpandPage.ToExpand(false);
            currentSquadPage = 1;
        }
        else if (aPageIndex == 2)
        {
            StartCoroutine(scroll.OpenPage(1));
            TableExpandPage.ToExpand(false);
            currentSquadPage = 2;
        }
    }

    /// <summary>
    /// Runs every frame from Update. Page 1 gives POWERPLAY; other pages give LIST when the table
    /// is expanded and LINEUP when it is collapsed. For example, currentPage 0 with the table
    /// collapsed selects LINEUP.
    /// </summary>
    public void SetSquadSubtitle()
    {
        if (currentPage != 1)
        {
            if (TableExpandPage.IsExpand)
            {
                SetSubPage((int)SubSquadContent.SQUADCONTENT_SUBPAGE.LIST);
            }
            else
            {
                SetSubPage((int)SubSquadContent.SQUADCONTENT_SUBPAGE.LINEUP);
            }
        }
        else
        {
            SetSubPage((int)SubSquadContent.SQUADCONTENT_SUBPAGE.POWERPLAY);
        }
    }

    public void SetEnableTableDropdown()
    {
        if (TableExpandPage.IsExpand)
        {
            SquadTableDropdown.Instance.ShowDropdown();
        }
        else
        {
            SquadTableDropdown.Instance.HideDropdown();
        }
    }

    /// <summary>
    /// Entering the POWERPLAY sub-page resets the expand component and locks drag-expanding. The
    /// index also selects the pager dot and the pageNames key used for the subtitle.
    /// </summary>
    public void SetSubPage(int index)
    {
        if (index == (int)SubSquadContent.SQUADCONTENT_SUBPAGE.POWERPLAY)
        {
            //Reset Squad Settings
            TableExpandPage.ResetSetting();
            TableExpandPage.isDragExpandLocked = true;
        }

        PaginationPanel.inst.SetShowCurrentPagination(index);
        var text = LocalizationManager.Instance.GetText(pageNames[index]);
        TopMenu.Instance.SetSubTitleText(text);
    }
    void OnDestroy()
    {
        successfulPopup.gameObject.SetActive(false);
        UnavailablePopup.gameObject.SetActive(false);
        instance = null;
    }

    /// <summary>
    /// Hides the save popups directly rather than relying on their timed coroutines. Once
    /// initialized, leaving the screen discards unsaved edits and hides the save panel.
    /// </summary>
    void OnDisable()
    {
        successfulPopup.gameObject.SetActive(false);
        UnavailablePopup.gameObject.SetActive(false);

        if (isInit)
        {
            RevertChanges();
            SaveSquadPanel.HidePanel();
        }
    }
}
