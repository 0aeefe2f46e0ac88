/*
 * Two-page content canvas: each time it is enabled it turns off the top menu's subtitle mode,
 * shows the info button and selects sub-page 0, whose localized page name becomes the subtitle.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewSquad : BaseContentCanvas
{
    [SerializeField] private SquadContent squadContent = null;

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
        SetSubPage(0);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Sets the pager to two pages now and again on every sub-page change, when the handler also
    /// reapplies currentPage's pager dot and title.
    /// </summary>
    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(2);
        OnChangeSubPage += (s) =>
        {
            PaginationPanel.inst.SetPaginationPageAmount(2);
            SetSubPage(currentPage);
        };
    }

    //Action
    #region Action
    public void SetSubPage(int index)
    {
        PaginationPanel.inst.SetShowCurrentPagination(index);
        var text = LocalizationManager.Instance.GetText(pageNames[index]);
        TopMenu.Instance.SetSubTitleText(text);
    }
    #endregion
}
