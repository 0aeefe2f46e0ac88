using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows the line-ups of both sides of the live match, one row per player on the field: shirt
/// number, name and field position, each side in its team colour.
/// </summary>
public class FormationPopup : BasePopup
{
    [SerializeField]
    private TextMeshProUGUI homeLineUpText;
    [SerializeField]
    private TextMeshProUGUI awayLineUpText;
    [SerializeField]
    private Image homeColourImage;
    [SerializeField]
    private Image awayColourImage;

    /// <summary>
    /// The palettes are html colours ("#RRGGBB"); one that does not parse leaves its colour as it
    /// was.
    /// </summary>
    public void SetData(SquadData homeSquad, SquadData awaySquad, string homeColourPalette, string awayColourPalette)
    {
        homeLineUpText.text = GetLineUpText(homeSquad);
        awayLineUpText.text = GetLineUpText(awaySquad);

        Color colour;
        if (ColorUtility.TryParseHtmlString(homeColourPalette, out colour))
            homeColourImage.color = colour;
        if (ColorUtility.TryParseHtmlString(awayColourPalette, out colour))
            awayColourImage.color = colour;
    }

    // Reserves and substitutes are left out, as in SquadData.LineUpPlayers.
    private string GetLineUpText(SquadData squad)
    {
        StringBuilder text = new StringBuilder();
        foreach (UnitLineUp unit in squad.LineUp)
        {
            PlayerData player = squad.GetPlayerData(unit.PlayerID);
            if (player == null || SquadData.IsReserveOrSubstitute(unit.Role))
                continue;

            text.AppendLine(string.Format("{0}  {1}  {2}", player.ShirtNumber, PlayerUtils.FormatName(player.FirstName, player.LastName), unit.RegularLineUp));
        }
        return text.ToString();
    }
}
