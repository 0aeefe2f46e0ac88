using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Help for the page on screen: of the info panels, each named after a page key, only the current
/// page's one shows.
/// </summary>
public class InfoPopup : BasePopup
{
    [SerializeField]
    private List<RectTransform> pageInfos = new List<RectTransform>();

    public override void Activate()
    {
        base.Activate();

        string currentPage = TopMenu.Instance.Menu.CurrentPage;
        foreach (RectTransform info in pageInfos)
        {
            info.gameObject.SetActive(info.name == currentPage);
        }
    }
}
