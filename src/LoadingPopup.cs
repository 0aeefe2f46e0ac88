using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a localized tip, a localized status line and a fill bar. Tips are drawn at random without
/// repeats until all quoteCount of them have been shown. Other code reaches it through the static
/// Instance.
/// </summary>
public class LoadingPopup : BasePopup
{
    [SerializeField] Text playerQuote;
    [SerializeField] Text loadingStatus;
    [SerializeField] Image statusBar;
    static LoadingPopup instance;
    public static LoadingPopup Instance { get { return instance; } }

    // for quote
    [SerializeField] List<int> quoteList;
    [SerializeField] int quoteCount = 20;
    [SerializeField] string quotePrefixKey = "loading_tip";

    void Awake()
    {
        // The most recently woken instance replaces any earlier one.
        instance = this;
    }

    void Start()
    {
        quoteList = new List<int>(quoteCount);
        RandomQuote();
        SetDownloadProgress(0.0f);
        SetStatus("load_init");
    }

    void RandomQuote()
    {
        // Refills 1..quoteCount once every tip has been used, so a tip can repeat only after a
        // full cycle.
        if (quoteList.Count == 0)
        {
            for(int i=1;i<=quoteCount;i++)
            {
                quoteList.Add(i);
            }
        }

        var target = quoteList[UnityEngine.Random.Range(0, quoteList.Count)];
        // Builds a two-digit key such as "loading_tip07".
        LocalizeUtil.Localize(playerQuote, string.Format("{0}{1:00}", quotePrefixKey, target));
        quoteList.Remove(target);
    }

    public void SetStatus(string key)
    {
        LocalizeUtil.Localize(loadingStatus, key);
    }

    public void SetDownloadProgress(float percent)
    {
        // Expects a percentage from 0 to 100: for example, 50 gives a fill of 0.5.
        statusBar.fillAmount = percent * 0.01f;
    }
}
