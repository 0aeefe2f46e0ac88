/*
 * Builds the post-match overview panel: a row of reward amounts and up to four short remarks, each
 * with a thumbs-up or thumbs-down icon. LoadMatchData asks GetComments for remarks, fills the
 * comment slots in list order, then passes the reward counts to SetInfoBar. GetComments runs every
 * Criteria value through GetComment, which turns provider statistics into a positive or negative
 * flag plus a localization key, and drops neutral results. Remarks beyond four are removed at
 * random after reseeding UnityEngine.Random from the match time, and positive remarks are placed
 * before negative ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class OverviewReportContent : MonoBehaviour
{
    /// <summary>
    /// One evaluated remark. When both flags are false the remark is neutral and GetComments drops
    /// it. The comment field holds a localization key, not display text, because SetCommentNode
    /// passes it through LocalizationManager.GetText.
    /// </summary>
    public struct Comment
    {
        public Criteria criteria;
        public string comment;
        public bool positive;
        public bool negative;
    }

    /// <summary>
    /// GetComments iterates these values with Enum.GetValues, so a new member is evaluated
    /// automatically. A member with no case in GetComment returns a Comment with both flags false,
    /// and that remark is silently dropped.
    /// </summary>
    public enum Criteria
    {
        Training,
        BestPlayer,
        WicketDown,
        Opponent4Pointers,
        Opponent6Pointers,
        Player4Pointers,
        Player6Pointers,
        OpponentOutedBatsmen,
        TeamQualityDifference,
    }
    [SerializeField] private Text moneyText = null;
    [SerializeField] private Text healPackText = null;
    [SerializeField] private Text moralePackText = null;
    [SerializeField] private Text restPackText = null;
    [SerializeField] private Text tokenText = null;

    [SerializeField] private RectTransform commentNode1 = null;
    [SerializeField] private RectTransform commentNode2 = null;
    [SerializeField] private RectTransform commentNode3 = null;
    [SerializeField] private RectTransform commentNode4 = null;
    /// <summary>
    /// Chosen per slot in SetCommentNode: positiveIcon when isPositive is true, otherwise
    /// negativeIcon.
    /// </summary>
    [SerializeField] private Sprite positiveIcon = null;
    [SerializeField] private Sprite negativeIcon = null;

    /// <summary>
    /// SetInfoBar indexes this array 0 to 4 in the order money, heal, morale, rest, token, so it
    /// needs at least five entries in that order.
    /// </summary>
    [SerializeField] public GameObject[] itemOverviewReportIcon;
    

    /// <summary>
    /// Each amount is written as text first. Then the text and its matching icon are hidden when
    /// the amount is exactly zero and shown otherwise, so negative amounts stay visible.
    /// </summary>
    public void SetInfoBar(decimal moneyAmount, int healAmount, int moraleAmount,
            int restAmount, int tokenAmount)
    {
        // FormatNumberToMillions is an extension on decimal. The text is set even when it is about
        // to be hidden.
        moneyText.text = moneyAmount.FormatNumberToMillions();
        if(moneyAmount == 0)
        {
            moneyText.gameObject.SetActive(false);
            itemOverviewReportIcon[0].SetActive(false);
        }
        else
        {
            moneyText.gameObject.SetActive(true);
            itemOverviewReportIcon[0].SetActive(true);
        }

        healPackText.text = healAmount.ToString();
        if(healAmount == 0)
        {
            healPackText.gameObject.SetActive(false);
            itemOverviewReportIcon[1].SetActive(false);
        }
        else
        {
            healPackText.gameObject.SetActive(true); 
            itemOverviewReportIcon[1].SetActive(true);
        }
        moralePackText.text = moraleAmount.ToString();
        if(moraleAmount == 0)
        {
            moralePackText.gameObject.SetActive(false);
            itemOverviewReportIcon[2].SetActive(false);
        }
        else
        {
            moralePackText.gameObject.SetActive(true);
            itemOverviewReportIcon[2].SetActive(true);
        }
        restPackText.text = restAmount.ToString();
        if(restAmount == 0)
        {
            restPackText.gameObject.SetActive(false);
            itemOverviewReportIcon[3].SetActive(false);
        }
        else
        {
            restPackText.gameObject.SetActive(true);
            itemOverviewReportIcon[3].SetActive(true);
        }
        tokenText.text = tokenAmount.ToString();
        if(tokenAmount == 0)
        {
            tokenText.gameObject.SetActive(false);
            itemOverviewReportIcon[4].SetActive(false);
        }
        else
        {
            tokenText.gameObject.SetActive(true);
            itemOverviewReportIcon[4].SetActive(true);
        }
    }

    /// <summary>
    /// The four public setters differ only in which slot RectTransform they hand to SetCommentNode.
    /// The comment argument is a localization key.
    /// </summary>
    public void SetComment1Data(string comment, bool isPositive)
    {
        SetCommentNode(commentNode1, comment, isPositive);
    }

    public void SetComment2Data(string comment, bool isPositive)
    {
        SetCommentNode(commentNode2, comment, isPositive);
    }

    public void SetComment3Data(string comment, bool isPositive)
    {
        SetCommentNode(commentNode3, comment, isPositive);
    }

    public void SetComment4Data(string comment, bool isPositive)
    {
        SetCommentNode(commentNode4, comment, isPositive);
    }

    /// <summary>
    /// Expects the slot to hold a Text somewhere in its hierarchy for the remark, and a direct
    /// child named "ThumbIcon" carrying an Image. If either is missing, the lookup returns null and
    /// the assignment throws.
    /// </summary>
    private void SetCommentNode(RectTransform commentNode, string comment, bool isPositive)
    {
        commentNode.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetText(comment);
        commentNode.Find("ThumbIcon").GetComponent<Image>().sprite = isPositive ? positiveIcon : negativeIcon;
    }

    public void LoadMatchData(IMatchReportDataProvider provider, MatchData matchData, MatchReward matchRewards)
    {
        // Remarks arrive positives first, so the lower-numbered slots show good news before bad.
        List<Comment> comments = GetComments(provider, matchData);
        
        // Slots past the number of remarks are not touched by this call.
        if (comments.Count > 0)
        {
            SetComment1Data(comments[0].comment, comments[0].positive);
        }
        if (comments.Count > 1)
        {
            SetComment2Data(comments[1].comment, comments[1].positive);
        }
        if (comments.Count > 2)
        {
            SetComment3Data(comments[2].comment, comments[2].positive);
        }
        if (comments.Count > 3)
        {
            SetComment4Data(comments[3].comment, comments[3].positive);
        }

        SetInfoBar(matchRewards.Money,
                    matchRewards.HealthPack,
                    matchRewards.MoralePack,
                    matchRewards.RestPack,
                    matchRewards.Tokens);
    }

    /// <summary>
    /// Collects the non-neutral remarks, then trims them to at most four. Each pass removes one
    /// remark at random from whichever group, negative or positive, is at least as large as the
    /// other. Ties take from the negatives. Example: 1 positive and 6 negative gives excess 3. All
    /// three passes hit the negatives (6, 5 and 4 are each at least 1), leaving 1 positive and 3
    /// negative.
    /// </summary>
    public static List<Comment> GetComments(IMatchReportDataProvider provider, MatchData matchData)
    {
        List<Comment> output = new List<Comment>();
        List<Comment> negativeComments = new List<Comment>();
        foreach (Criteria criteria in Enum.GetValues(typeof(Criteria)))
        {
            Comment comment = GetComment(provider, criteria);

            // Negative is tested first. Every case in GetComment sets at most one flag, because
            // the thresholds do not overlap.
            if (comment.negative)
            {
                negativeComments.Add(comment);
            }
            else if (comment.positive)
            {
                output.Add(comment);
            }
        }

        // Reseeds the shared UnityEngine.Random state from the hash of the match time's string
        // form. Any Random call made after this elsewhere continues from this seed.
        UnityEngine.Random.InitState(matchData.Time.ToString().GetHashCode());
        // Each pass removes one remark until four are left. With 5 positive and 3 negative
        // remarks, excess is 4 and the loop leaves 2 of each. When there are four or fewer, excess is
        // zero or negative and nothing is removed.
        int excess = output.Count + negativeComments.Count - 4;
        for (int index = 0; index < excess; index++)
        {
            // With 2 positive and 3 negative, excess is 1 and 3 >= 2, so one negative goes,
            // leaving 2 and 2.
            if (negativeComments.Count >= output.Count)
            {
                negativeComments.RemoveAt(UnityEngine.Random.Range(0, negativeComments.Count));
            }
            else
            {
                output.RemoveAt(UnityEngine.Random.Range(0, output.Count));
            }
        }

        // Negatives are appended after positives, so slot order is all positives, then all
        // negatives.
        output.AddRange(negativeComments);

        return output;
    }

    /// <summary>
    /// Compares one provider statistic against two fixed thresholds. Values strictly between the
    /// thresholds leave both flags false and comment null. For example, a training bonus of 5 is
    /// neither below 3 nor above 7, so the Training remark is neutral.
    /// </summary>
    public static Comment GetComment(IMatchReportDataProvider provider, Criteria criteria)
    {
        Comment output = new Comment();
        output.criteria = criteria;
        switch(criteria)
        {
            case Criteria.Training:
                // A bonus of 2 gives "TrainingNegative" and a bonus of 8 gives "TrainingPositive".
                // Because the comparisons are strict, exactly 3 or 7 is neutral.
                output.negative = provider.PlayerAverageTrainingBonus < 3;
                output.positive = provider.PlayerAverageTrainingBonus > 7;
                if (output.positive)
                {
                    output.comment = "TrainingPositive";
                }
                else if (output.negative)
                {
                    output.comment = "TrainingNegative";
                }
                break;
            case Criteria.BestPlayer:
                output.negative = provider.PlayerBestMatchRating < 6;
                output.positive = provider.PlayerBestMatchRating > 8;
                if (output.positive)
                {
                    // The key is passed to localization exactly as spelled here, so the table
                    // entry must match character for character.
                    output.comment = "BestPlayerPositve";
                }
                else if (output.negative)
                {
                    output.comment = "BestPlayerNegative";
                }
                break;
            case Criteria.WicketDown:
                output.negative = provider.OpponentBowlOutCount < 4;
                output.positive = provider.OpponentBowlOutCount > 7;
                if (output.positive)
                {
                    output.comment = "WicketDownPositive";
                }
                else if (output.negative)
                {
                    output.comment = "WicketDownNegative";
                }
                break;
            // For opponent statistics the direction is reversed: fewer opponent scoring shots
            // count as positive. For example, 9 fours gives "Opponent4PointersPositive" and 19
            // gives the negative key.
            case Criteria.Opponent4Pointers:
                output.negative = provider.Opponent4PointersCount > 18;
                output.positive = provider.Opponent4PointersCount < 10;
                if (output.positive)
                {
                    output.comment = "Opponent4PointersPositive";
                }
                else if (output.negative)
                {
                    output.comment = "Opponent4PointersNegative";
                }
                break;
            case Criteria.Opponent6Pointers:
                output.negative = provider.Opponent6PointersCount > 4;
                output.positive = provider.Opponent6PointersCount < 2;
                if (output.positive)
                {
                    output.comment = "Opponent6PointersPositive";
                }
                else if (output.negative)
                {
                    output.comment = "Opponent6PointersNegative";
                }
                break;
            case Criteria.Player4Pointers:
                output.negative = provider.Player4PointersCount < 10;
                output.positive = provider.Player4PointersCount > 18;
                if (output.positive)
                {
                    output.comment = "Player4PointersPositive";
                }
                else if (output.negative)
                {
                    output.comment = "Player4PointersNegative";
                }
                break;
            case Criteria.Player6Pointers:
                output.negative = provider.Player6PointersCount < 2;
                output.positive = provider.Player6PointersCount > 4;
                if (output.positive)
                {
                    output.comment = "Player6PointersPositive";
                }
                else if (output.negative)
                {
                    output.comment = "Player6PointersNegative";
                }
                break;
            case Criteria.OpponentOutedBatsmen:
                output.negative = provider.OpponentOutedBatsMenCount < 4;
                output.positive = provider.OpponentOutedBatsMenCount > 7;
                if (output.positive)
                {
                    output.comment = "OpponentOutedBatsmenPositive";
                }
                else if (output.negative)
                {
                    output.comment = "OpponentOutedBatsmenNegative";
                }
                break;
            case Criteria.TeamQualityDifference:
                // This criterion always sets exactly one flag, so it is never neutral and
                // GetComments always returns at least one remark. GetMatchResult is called once
                // per check.
                output.negative = provider.GetMatchResult() == MatchResult.Lose;
                output.positive = provider.GetMatchResult() != MatchResult.Lose;
                if (provider.GetMatchResult() == MatchResult.Lose)
                {
                    // The bands are strict. A difference of -25 gives "opponent better", 25 gives
                    // "player team better", and anything from -20 to 20 inclusive counts as equal.
                    if (provider.TeamQualityDifference < -20)
                    {
                        output.comment = "LostOpponentTeamIsBetter";
                    }
                    else if(provider.TeamQualityDifference > 20)
                    {
                        output.comment = "LostPlayerTeamIsBetter";
                    }
                    else
                    {
                        output.comment = "LostTeamsAreEqual";
                    }
                }
                else
                {
                    if (provider.TeamQualityDifference < -20)
                    {
                        output.comment = "WinOpponentTeamIsBetter";
                    }
                    else if (provider.TeamQualityDifference > 20)
                    {
                        output.comment = "WinPlayerTeamIsBetter";
                    }
                    else
                    {
                        output.comment = "WinTeamsAreEqual";
                    }
                }
                break;
        }

        return output;
    }
}
