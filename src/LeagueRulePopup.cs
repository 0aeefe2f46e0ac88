/*
 * Fills a league-rules popup with prize amounts formatted in millions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeagueRulePopup : BasePopup
{
    [SerializeField] private List<TMPro.TextMeshProUGUI> cashTextList;    
    [SerializeField] private TMPro.TextMeshProUGUI prizePerMatchText;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetCashValueList(List<decimal> cashValue)
    {
        // Needs at least as many values as there are text fields. Value i goes to field i, and any
        // extra values are ignored.
        for (int index = 0; index < cashTextList.Count; ++index)
        {
            cashTextList[index].text = cashValue[index].FormatNumberToMillions(false);
        }
    }

    public void SetPrizePerMatch(decimal prizePerMatch)
    {
        prizePerMatchText.text = prizePerMatch.FormatNumberToMillions(false);
    }
}
