/*
 * Base for content pages that links an optional ScrollRectSnap on the same object to the shared
 * PaginationPanel and the TopMenu subtitle. Init runs once: it subscribes to the snap's page
 * events, applies the default page, then registers a sub-page handler that refreshes the
 * pagination count, the subtitle and the current dot. A snap page change stores the index and
 * raises OnChangeSubPage with the matching entry of pageNames. UpdateData keeps a callback that
 * FinishUpdate runs after optionally activating the object, and subclasses override UpdateFunction
 * to do their work before calling FinishUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseContentCanvas : MonoBehaviour
{
    /// <summary>
    /// Written only through the PageKey setter, which lowercases it, so readers always see the
    /// lowercase form.
    /// </summary>
    protected string pageKey;
    [SerializeField]
    protected List<string> pageNames;
    /// <summary>
    /// Copied into the snap's startingPage in ConfigScrollSnap, which then resets the snap to it.
    /// </summary>
    [Tooltip("Index of default page start from 0")]
    [SerializeField]
    private int defaultPage;

    private ScrollRectSnap contentScrollSnap;
    [SerializeField]
    protected int currentPage;

    /// <summary>
    /// Guards Init so the snap event and the sub-page handler are each subscribed once, and gates
    /// the page reset in OnEnable.
    /// </summary>
    protected bool isInit;

    private Action callback;
    private bool setActiveAfterFinishUpdate;

    public event Action<string> OnChangeSubPage;

    public int CurrentPage { get { return currentPage; } }
    public string PageKey
    {
        get { return pageKey; }
        set { pageKey = value.ToLower(); }
    }

    /// <summary>
    /// Unity runs OnEnable before Start, so on the first enable isInit is still false and OnEnable
    /// skips the page reset.
    /// </summary>
    public virtual void Init()
    {
        if (isInit)
            return;

        ConfigScrollSnap();
        SubPageRegister();

        isInit = true;
    }

    protected void ConfigScrollSnap()
    {
        contentScrollSnap = gameObject.GetComponent<ScrollRectSnap>();
        if (contentScrollSnap == null)
            return;

        contentScrollSnap.OnPage += ContentScrollSnap_OnPage;
        // A snap whose page count is still zero is recomputed first, because the default page is
        // applied next and SubPageRegister reads _pageCount.
        if (contentScrollSnap._pageCount == 0)
            contentScrollSnap.UpdateScrollRectSnap();

        contentScrollSnap.startingPage = defaultPage;
        contentScrollSnap.ResetPageToDefault();
    }

    protected virtual void SubPageRegister()
    {
        if (contentScrollSnap == null)
            return;

        PaginationPanel.inst.SetPaginationPageAmount(contentScrollSnap._pageCount);
        // The subtitle changes only for a non-empty key, so a page past the end of pageNames keeps
        // the previous subtitle.
        OnChangeSubPage += (subpage) =>
        {
            PaginationPanel.inst.SetPaginationPageAmount(contentScrollSnap._pageCount);
            if (!String.IsNullOrEmpty(subpage))
                TopMenu.Instance.SetSubTitleText(LocalizationManager.Instance.GetText(subpage));
            PaginationPanel.inst.SetShowCurrentPagination(currentPage);
        };
    }

    private void ContentScrollSnap_OnPage(int page)
    {
        currentPage = page;
        if (OnChangeSubPage != null)
            OnChangeSubPage(GetCurrentSubPageKey());
    }

    /// <summary>
    /// Returns null when currentPage is past the end of pageNames; with three names, page 3 gives
    /// null.
    /// </summary>
    public string GetCurrentSubPageKey()
    {
        return pageNames.Count > currentPage ? pageNames[currentPage] : null;
    }

    /// <summary>
    /// The callback and flag live in fields, so a second call before FinishUpdate replaces the
    /// first call's values.
    /// </summary>
    public void UpdateData(Action callback, bool setActiveAfterFinishUpdate = true)
    {
        this.callback = callback;
        this.setActiveAfterFinishUpdate = setActiveAfterFinishUpdate;
        UpdateFunction();
    }

    protected virtual void UpdateFunction()
    {
        FinishUpdate();
    }

    /// <summary>
    /// The object is activated only when it is inactive in the hierarchy and the flag allows it;
    /// the callback runs either way.
    /// </summary>
    protected void FinishUpdate()
    {
        if (!this.gameObject.activeInHierarchy && setActiveAfterFinishUpdate)
        {
            this.gameObject.SetActive(true);
        }
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Registers with PaginationPanel on every enable, including the first one before Init.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (isInit)
        {
            if (contentScrollSnap != null)
            {
                contentScrollSnap.ResetPageToDefault();
            }
        }

        PaginationPanel.inst.AddEvent(this);
    }

    protected virtual void OnDisable()
    {
        TopMenu.Instance.SetSubtitleMode(false);
    }

    /// <summary>
    /// The last matching name wins, and an unknown name falls back to page 0. The snap is looked up
    /// here, so this works before Init has run.
    /// </summary>
    public void OpenPage(string pageName)
    {
        contentScrollSnap = gameObject.GetComponent<ScrollRectSnap>();
        int newPageIndex = 0;
        for (int i = 0; i < pageNames.Count; i++)
        {
            if (pageName == pageNames[i])
                newPageIndex = i;
        }
        if (contentScrollSnap == null)
            return;
        StartCoroutine(contentScrollSnap.OpenPage(newPageIndex));
    }

    /// <summary>
    /// The coroutine runs on this behaviour, so Unity stops it if this object is deactivated
    /// mid-move.
    /// </summary>
    public virtual void OpenPage(int aPageIndex)
    {
        contentScrollSnap = gameObject.GetComponent<ScrollRectSnap>();
        if (contentScrollSnap == null)
            return;

        contentScrollSnap = gameObject.GetComponent<ScrollRectSnap>();
        StartCoroutine(contentScrollSnap.OpenPage(aPageIndex));
    }
}
