/*
 * Displays a player's market value and season wage through FormatNumberToMillions. The offer
 * button is only a serialized reference, with nothing wired in this class.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewOverviewOfferContent : MonoBehaviour
{
    [SerializeField] private Text marketValueText;
    [SerializeField] private Text seasonWageText;
    [SerializeField] private Button viewOfferButton;

    private void Start()
    {
    }

    private void Update()
    {
    }
    public void SetPlayerData(decimal marketValue, decimal seasonWage)
    {
        marketValueText.text = marketValue.FormatNumberToMillions();
        seasonWageText.text = seasonWage.FormatNumberToMillions();
    }
}
