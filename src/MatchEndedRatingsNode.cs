/*
 * Fills one row of a match-end ratings list: SetPlayerData turns a player and a float rating into
 * display strings and hands them to SetData, which writes them into the serialized UI references.
 */
using UnityEngine;
using UnityEngine.UI;
public class MatchEndedRatingsNode : MonoBehaviour
{
    [SerializeField] Text positionText;
    [SerializeField] Text numberText;
    [SerializeField] Text nameText;
    [SerializeField] QualityStarGroup starQualityGroup;
    [SerializeField] Text skillProgress;
    [SerializeField]
    Text formText;

    [SerializeField]
    Image manOfTheMatchIcon;

    [SerializeField] Color normalHeadColor;
    [SerializeField] Color resHeadColor;
    [SerializeField] Image headImage;
    
    public void SetPlayerData(SquadData squad, PlayerData playerData, float rating, bool isManOfTheMatch)
    {
        // The rating is formatted with "n1", one decimal place with culture-dependent separators,
        // so 7f shows as "7.0"; that string is what SetData puts in formText.
        SetData(playerData.GetPositionText(squad),
            playerData.ShirtNumber.ToString(),
            playerData.FirstName,
            playerData.LastName,
            playerData.CA,
            rating.ToString("n1"), isManOfTheMatch);
    }

    public void SetData(string pos, string no, string firstName, string lastName, float CA, string form, bool isManOfTheMatch)
    {
        positionText.text = pos;

        // Only an exact, case-sensitive match with "RES" picks resHeadColor; any other position
        // text uses normalHeadColor.
        headImage.color = pos == "RES" ? resHeadColor : normalHeadColor;
        numberText.text = no;
        nameText.text = PlayerUtils.FormatName(firstName, lastName, 12);
        starQualityGroup.SetQuality(CA);
        formText.text = form;

        manOfTheMatchIcon.enabled = isManOfTheMatch;
    }
}
