/*
 * Fills one row of the match ratings table. The data overload takes the name, position and shirt
 * number from PlayerData and passes them, with the rating and the man-of-the-match flag, to
 * setRatingsData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportRatingsNode : MonoBehaviour
{
    [SerializeField]
    private Text playerPositionText;
    [SerializeField]
    private Text playerNumberText;
    [SerializeField]
    private Text playerNameText;
    [SerializeField]
    private Text playerRatingsText;
    [SerializeField]
    private Image playerMOMImage;
    [SerializeField]
    private Color normalHeadColor;
    [SerializeField]
    private Color resHeadColor;
    [SerializeField]
    private Image headColor;
         
    public void SetPlayerData(SquadData squad, PlayerData playerData, float matchRating, bool manOfTheMatch)
    {
        setRatingsData(playerData.FirstName, playerData.LastName, playerData.GetPositionText(squad), playerData.ShirtNumber, matchRating, manOfTheMatch);
    }

    public void setRatingsData(string firstName, string lastName, string position, int number, float ratings, bool isManOfTheMatch)
    {
        playerNameText.text = PlayerUtils.FormatName(firstName, lastName, 12);
        playerPositionText.text = position;
        // Only the position text RES gets resHeadColor; every other position gets normalHeadColor.
        headColor.color = position != "RES" ? normalHeadColor : resHeadColor;
        playerNumberText.text = number.ToString();
        // The n1 format gives one decimal place, so 7.34 shows as 7.3, with separators that follow
        // the current culture.
        playerRatingsText.text = ratings.ToString("n1");
        playerMOMImage.enabled = isManOfTheMatch;
    }
}
