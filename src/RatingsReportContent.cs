/*
 * Fills two rating tables, home and away, with one row per lineup player who is neither reserve
 * nor substitute, and keeps the tables' vertical scroll positions in step. SetMatchData rebuilds
 * each table through OperationSetMatchData: old rows are destroyed, players are filtered and
 * sorted by position, and a copy of the ratingsReportNode template is made for each, with the man
 * of the match flagged by ID. tempPlayerData is shared scratch space, emptied after each table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RatingsReportContent : MonoBehaviour
{
    [SerializeField] private Text homeTitleText = null;
    [SerializeField] private Text awayTitleText = null;

    [SerializeField] private RectTransform homeTableContent = null;
    [SerializeField] private RectTransform awayTableContent = null;
    [SerializeField] private ReportRatingsNode ratingsReportNode = null;
    [SerializeField] private List<ScrollRect> tableScrollViews = null;

    private List<ReportRatingsNode> homeNodes = new List<ReportRatingsNode>();
    private List<ReportRatingsNode> awayNodes = new List<ReportRatingsNode>();
    private List<PlayerData> tempPlayerData = new List<PlayerData>();

    public void SetHomeTitleData(string titleText)
    {
        homeTitleText.text = titleText;
    }

    public void SetAwayTitleData(string titleText)
    {
        awayTitleText.text = titleText;
    }

    void Start()
    {
        // Any table's scroll copies its vertical position to every table in the list, including
        // itself, so the tables move together.
        UnityAction<Vector2> onScroll = (scroll) =>
        {
            for (int index = 0; index < tableScrollViews.Count; index++)
            {
                tableScrollViews[index].verticalNormalizedPosition = scroll.y;
            }
        };
        for (int index = 0; index < tableScrollViews.Count; index++)
        {
            tableScrollViews[index].onValueChanged.AddListener(onScroll);
        }
    }

    public void ScrollToTop()
    {
        for (int index = 0; index < tableScrollViews.Count; index++)
        {
            // A vertical normalized position of 1 is the top of a ScrollRect.
            tableScrollViews[index].verticalNormalizedPosition = 1;
        }
    }

    private void OperationSetMatchData(IMatchReportDataProvider provider, List<ReportRatingsNode> reportNodesList,
        SquadData squadData, RectTransform tableContent)
    {
        // Rows are destroyed and the list cleared before rebuilding, so calling SetMatchData again
        // replaces the rows instead of adding to them.
        foreach (ReportRatingsNode node in reportNodesList)
        {
            Destroy(node.gameObject);
        }
        reportNodesList.Clear();

        Guid manOfTheMatch = provider.GetManOfTheMatch();

        foreach (UnitLineUp unitLineUp in squadData.LineUp)
        {
            PlayerData playerData = squadData.GetPlayerData(unitLineUp.PlayerID);
            // The role is looked up again by the player's ID, and reserves and substitutes are
            // skipped.
            var role = squadData.GetLineUp(playerData.ID).Role;
            if (SquadData.IsReserve(role) || SquadData.IsSubstitute(role))
            {
                continue;
            }

            tempPlayerData.Add(playerData);
        }

        // Sorting happens on the scratch list, so rows are created in sorted order.
        PlayerData.SortPosition(tempPlayerData, SortButtonType.Position, false, squadData);

        for (int index = 0; index < tempPlayerData.Count; index++)
        {
            PlayerData playerData = tempPlayerData[index];
            var node = AddPlayer(squadData, playerData, provider.GetPlayerMatchRating(playerData.ID), manOfTheMatch == playerData.ID,
                tableContent);
            reportNodesList.Add(node);
        }

        // Cleared so the away table does not inherit the home players.
        tempPlayerData.Clear();
    }

    public void SetMatchData(IMatchReportDataProvider provider)
    {
        OperationSetMatchData(provider, homeNodes, provider.GetHomeTeam().Squad, homeTableContent);
        OperationSetMatchData(provider, awayNodes, provider.GetAwayTeam().Squad, awayTableContent);
    }

    private ReportRatingsNode AddPlayer(SquadData squad, PlayerData playerData, float matchRating,
        bool manOfTheMatch, RectTransform tableContent)
    {
        ReportRatingsNode node = Instantiate(ratingsReportNode);
        // Passing false keeps the template's local layout under the table content instead of
        // preserving its world position. Position and scale are then reset explicitly.
        node.transform.SetParent(tableContent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;
        node.SetPlayerData(squad, playerData, matchRating, manOfTheMatch);

        return node;
    }

}
