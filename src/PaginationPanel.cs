/*
 * Shows a row of page toggles with matching buttons for paged content and exposes the most
 * recently awakened instance through inst. SetPaginationPageAmount shows the first N toggle/button
 * pairs and hides the whole panel for one page or none. AddEvent wires each button to open its
 * page on a BaseContentCanvas and highlight its toggle. paginationGroup and buttonGroup are
 * indexed in parallel, so buttonGroup needs at least as many entries as paginationGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class PaginationPanel : MonoBehaviour {

    static PaginationPanel _inst;
    public static PaginationPanel inst
    {
        get { return _inst; }
    }

    [SerializeField] List<Toggle> paginationGroup = null;
    [SerializeField] List<Button> buttonGroup = null;
    [SerializeField] TextMeshProUGUI lineText = null;
    [SerializeField] TextMeshProUGUI subtitleText = null;

    // Use this for initialization
    void Awake()
    {
        _inst = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// With pageAmount 3 and five toggles, pairs 0–2 are shown and 3–4 hidden; with pageAmount 1
    /// the count becomes 0, so a single page shows no pagination.
    /// </summary>
    public void SetPaginationPageAmount(int pageAmount)
    {
        if (pageAmount == 1)
            pageAmount = 0;

        gameObject.SetActive((pageAmount != 0));
        lineText.gameObject.SetActive((pageAmount != 0));
        subtitleText.gameObject.SetActive((pageAmount != 0));
        for (int i = 0; i < paginationGroup.Count; i++)
        {
            if (i < pageAmount)
            {
                paginationGroup[i].gameObject.SetActive(true);
                buttonGroup[i].gameObject.SetActive(true);
            }
            else
            {
                paginationGroup[i].gameObject.SetActive(false);
                buttonGroup[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// An index outside the list turns every toggle off.
    /// </summary>
    public void SetShowCurrentPagination(int currentPage)
    {
        for (int i = 0; i < paginationGroup.Count; i++)
        {
            bool isCurrent = (i == currentPage);
            paginationGroup[i].isOn = isCurrent;
        }
    }

    public void AddEvent(BaseContentCanvas baseContent)
    {
        for (int i = 0; i < paginationGroup.Count; i++)
        {

            // This copy gives each listener its own page number instead of the loop variable's
            // final value.
            int tmp = i;
            // Clearing listeners first keeps repeated AddEvent calls from stacking handlers.
            buttonGroup[i].onClick.RemoveAllListeners();
            buttonGroup[i].onClick.AddListener(() =>
            {
                baseContent.OpenPage(tmp);
                SetShowCurrentPagination(tmp);
            });
        }
    }



}
