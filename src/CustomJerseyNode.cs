/*
 * Jersey option node that draws a jersey and shows the free button group when the price is zero or
 * less, otherwise the priced group with the amount.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomJerseyNode : MonoBehaviour
{
    [SerializeField] private RectTransform FreeButtonGroup, PriceButtonGroup;
    [SerializeField] private TextMeshProUGUI AmountText;
    [SerializeField] private SetJerseyTemplate Jersey;
    [SerializeField] public Toggle NodeToggle;

    public void SetNodeData(ClubJerseyData data, int price)
    {
        Jersey.SetShirtPattern(data);

        FreeButtonGroup.gameObject.SetActive(price <= 0);
        PriceButtonGroup.gameObject.SetActive(price > 0);
        
        AmountText.text = price.ToString();
    }
}
