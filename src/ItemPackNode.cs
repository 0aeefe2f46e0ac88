using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item pack in ItemPackPopup: the label for what it gives, the label for its token cost and
/// the button that buys it.
/// </summary>
public class ItemPackNode : MonoBehaviour {
    public Text AmountText;
    public Text CostText;
    public Button BuyButton;
}
