/*
 * Holds one token package's amount, store SKU and price label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokenPackageDetail : MonoBehaviour {
    public int TokenAmount;
    public string SKU;

    public Text PriceText;
}
