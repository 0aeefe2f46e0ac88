/*
 * Shows one over/ball marker in a highlights timeline with a stack of event rows under it. SetData
 * writes the marker text and chooses between the continuing and the end line image. Each
 * AddEventNode* method clones an event prefab under content, fills it, records it in
 * highlightEventNodes and adds the row's height to contentHeight. After every change,
 * SetHeightContent resizes the node's own rect to contentHeight, so the node is as tall as its
 * rows. ClearAllEventNodes destroys the rows and returns that height to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReportHighlightsNode : MonoBehaviour
{
    /// <summary>
    /// The node's own rect. SetHeightContent resizes this one, not content.
    /// </summary>
    [SerializeField] private RectTransform rect;
    [SerializeField] private RectTransform content;
    /// <summary>
    /// Sum of GetHeight over rows added since the last SetData or ClearAllEventNodes.
    /// </summary>
    [SerializeField] private float contentHeight;

    [SerializeField] private bool isEndNode;

    [SerializeField] private TextMeshProUGUI overText;

    /// <summary>
    /// After SetData exactly one of these two is active, chosen by isEndNode.
    /// </summary>
    [Header("Line")]
    [SerializeField] private Image lineContinue;
    [SerializeField] private Image lineEnd;

    [Header("Nodes")]
    [SerializeField] private List<HighlightEventNode> highlightEventNodes;

    [Header("InstanceNode")]
    [SerializeField] private HighlightWicketDownEventNode highlightWicketDownEventNode;
    [SerializeField] private HighlightGetScoreEventNode highlightGetScoreEventNode;
    [SerializeField] private HighlightSubstitutionEventNode highlightSubstitutionEventNode;
    [SerializeField] private HighlightInjuryEventNode highlightInjuryEventNode;

    /// <summary>
    /// Resets contentHeight and collapses the rect to zero height, but does not destroy existing
    /// event rows. Rows already in highlightEventNodes stay on screen but no longer count toward
    /// the height; ClearAllEventNodes removes them when a node is reused.
    /// </summary>
    public void SetData(int over, int ball, bool isEndNode)
    {
        contentHeight = 0.0f;
        SetHeightContent(contentHeight);

        // Only over 19, ball 6 is shown as "20". Any other pair is "over.ball", so over 4, ball 2
        // gives "4.2" and over 18, ball 6 gives "18.6".
        if (over == 19 && ball == 6)
        {
            overText.text = "20";
        }
        else
        {
            overText.text = $"{over}.{ball}";
        }

        this.isEndNode = isEndNode;

        lineContinue.gameObject.SetActive(!isEndNode);
        lineEnd.gameObject.SetActive(isEndNode);
    }

    /// <summary>
    /// Each row is parented last under content, so rows stack in call order. The height is read
    /// after SetData.
    /// </summary>
    public void AddEventNodeGetScore(string firstName, string lastName, int score, HighlightEventNode.ACHIEVED achieved)
    {
        HighlightGetScoreEventNode eventNode = Instantiate(highlightGetScoreEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName, score: score, achieved);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    /// <summary>
    /// With a null clubJerseyData, the row is still created, tracked and counted in contentHeight,
    /// but its SetData is skipped and an error is logged.
    /// </summary>
    public void AddEventNodeSubstitution(string firstName, string lastName, int shirtNumber, ClubJerseyData clubJerseyData)
    {
        HighlightSubstitutionEventNode eventNode = Instantiate(highlightSubstitutionEventNode, content.transform);

        if (clubJerseyData != null)
        {
            eventNode.SetData(firstName: firstName, lastName: lastName, shirtNumber, clubJerseyData);
        }
        else
        {
            Debug.LogError($"ReportHighlightsNode: clubJerseyData cannot be null");
        }

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    public void AddEventNodeInjury(string firstName, string lastName)
    {
        HighlightInjuryEventNode eventNode = Instantiate(highlightInjuryEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    /// <summary>
    /// Each wicket-down method sets the batter's names first and then the status with the
    /// dismissing players' names; the height is read after both.
    /// </summary>
    public void AddEventNodeWicketDown_caseBowledOut(string firstName, string lastName,
    string firstName_bowler, string lastName_bowler)
    {
        HighlightWicketDownEventNode eventNode = Instantiate(highlightWicketDownEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        eventNode.SetStatus_WicketDown_BowledOut(firstName_bowler, lastName_bowler);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    public void AddEventNodeWicketDown_caseBowler(string firstName, string lastName,
    string firstName_bowler, string lastName_bowler)
    {
        HighlightWicketDownEventNode eventNode = Instantiate(highlightWicketDownEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        eventNode.SetStatus_WicketDown_Bowler(firstName_bowler, lastName_bowler);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    public void AddEventNodeWicketDown_caseCatchOut(string firstName, string lastName,
    string firstName_catcher, string lastName_catcher, string firstName_bowler, string lastName_bowler)
    {
        HighlightWicketDownEventNode eventNode = Instantiate(highlightWicketDownEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        eventNode.SetStatus_WicketDown_CatchOut(firstName_catcher, lastName_catcher, firstName_bowler, lastName_bowler);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    /// <summary>
    /// The second pair of names is passed straight to the run-out status.
    /// </summary>
    public void AddEventNodeWicketDown_caseRunOut(string firstName, string lastName, string firstName_runout, string lastName_runout)
    {
        HighlightWicketDownEventNode eventNode = Instantiate(highlightWicketDownEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        eventNode.SetStatus_WicketDown_RunOut(firstName_runout, lastName_runout);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    public void AddEventNodeWicketDown_caseLegBeforeWicket(string firstName, string lastName,
     string firstName_bowler, string lastName_bowler)
    {
        HighlightWicketDownEventNode eventNode = Instantiate(highlightWicketDownEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        eventNode.SetStatus_WicketDown_LegBeforeWicket(firstName_bowler, lastName_bowler);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    public void AddEventNodeWicketDown_caseStumpedOut(string firstName, string lastName,
      string firstName_wicketKeeper, string lastName_wicketKeeper, string firstName_bowler, string lastName_bowler)
    {
        HighlightWicketDownEventNode eventNode = Instantiate(highlightWicketDownEventNode, content.transform);
        eventNode.SetData(firstName: firstName, lastName: lastName);

        eventNode.SetStatus_WicketDown_StumpedOut(firstName_wicketKeeper, lastName_wicketKeeper, firstName_bowler, lastName_bowler);

        contentHeight += eventNode.GetHeight();
        highlightEventNodes.Add(eventNode);

        SetHeightContent(contentHeight);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, while the list and height reset at once.
    /// </summary>
    public void ClearAllEventNodes()
    {
        highlightEventNodes.ForEach(child => { Destroy(child.gameObject); });
        highlightEventNodes.Clear();

        contentHeight = 0.0f;

        SetHeightContent(contentHeight);
    }

    /// <summary>
    /// Public, so any height can be set, but the next Add or Clear call overwrites it with
    /// contentHeight. The rect's current width is passed as x.
    /// </summary>
    public void SetHeightContent(float height)
    {
        rect.sizeDelta = new Vector2(rect.rect.width, height);
    }
}
