/*
 * Emblem option node that draws an emblem and shows either a free button group or a priced one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomEmblemNode : MonoBehaviour
{
    [SerializeField] private RectTransform FreeButtonGroup, PriceButtonGroup;
    [SerializeField] private TextMeshProUGUI AmountText;
    [SerializeField] private SetEmblemTemplate Emblem;
    [SerializeField] public Toggle NodeToggle;

    public void SetNodeData(ClubEmblemData data, int price)
    {
        Emblem.SetEmblemPattern(data);

        // A price of zero or less shows the free group; the amount text is written either way, so
        // 0 gives "0".
        FreeButtonGroup.gameObject.SetActive(price <= 0);
        PriceButtonGroup.gameObject.SetActive(price > 0);

        AmountText.text = price.ToString();
    }

    /// <summary>
    /// Only the emblem is redrawn; the price groups and amount stay as they were.
    /// </summary>
    public void UpdateNodeData(ClubEmblemData data)
    {
        Emblem.SetEmblemPattern(data);
    }
}
