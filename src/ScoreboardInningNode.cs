/*
 * Scoreboard header row for one club's innings: it shows the club name, its emblem and an ordinal
 * innings label, and marks itself as the INNING type.
 */
using UnityEngine;
using TMPro;

public class ScoreboardInningNode : ScoreboardNode
{
    [SerializeField] private SetEmblemTemplate emblem;
    [SerializeField] private TextMeshProUGUI clubNameText;
    [SerializeField] private TextMeshProUGUI inningText;

    public void SetData(ClubEmblemData clubEmblemData, string clubName, int inning)
    {
        clubNameText.text = clubName;
        scoreType = SCORETYPE.INNING;

        // Without emblem data the emblem keeps its previous pattern and an error is logged.
        if (clubEmblemData != null)
        {
            emblem.SetEmblemPattern(clubEmblemData);
        }
        else
        {
            Debug.LogError("clubEmblemData != null");
        }

        SetInning(inning);
    }

	/// <summary>
	/// Only 1, 2 and 3 get their own suffixes; every other number uses th, so 4 reads
	/// 4&lt;sup&gt;th&lt;/sup&gt; Inning, with sup rendered as superscript by TextMeshPro.
	/// </summary>
	private void SetInning(int inning)
    {
        //Set special string on 1st, 2nd and 3rd innings
        if(inning == 1){
            inningText.text = "1<sup>st</sup> Inning";
        }else if(inning == 2){
            inningText.text = "2<sup>nd</sup> Inning";
        }else if(inning == 3){
            inningText.text = "3<sup>rd</sup> Inning";
        }else{
            inningText.text = $"{inning}<sup>th</sup> Inning";
        }
    }
}
