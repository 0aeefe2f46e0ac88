/*
 * Shows a player's market value and season wage in millions format, and lets callers toggle the
 * squad-full notice and the release confirmation group. The buttons are held only as serialized
 * references; no listeners are attached in this class.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerViewOverviewNotSignContent : MonoBehaviour
{
    [SerializeField] private Text marketValueText;
    [SerializeField] private Text seasonWageText;
    [SerializeField] private Button releaseButton;
    [SerializeField] private Button viewOfferButton;
    [SerializeField] private Button ReleaseYesButton;
    [SerializeField] private Button ReleaseNoButton;
    [SerializeField] private RectTransform squadFullTextGroup;
    [SerializeField] private RectTransform releaseGroup;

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

    public void SetEnabledSquadFullText(bool isShow)
    {
        squadFullTextGroup.gameObject.SetActive(isShow);
    }

    public void SetEnabledReleaseGroup(bool isShow)
    {
        releaseGroup.gameObject.SetActive(isShow);
    }
}
