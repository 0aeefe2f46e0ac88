using UnityEngine;

/// <summary>
/// Lays the drill cards (LayoutCard children) out in one row from the left, the given height, with
/// a fixed gap between them, and sizes this table to hold them all.
/// </summary>
public class LayoutTableCards : MonoBehaviour
{
    [SerializeField] private float space = 20f;

    /// <summary>
    /// Sizes each card so that numCard cards fill width; more cards run on past the right edge.
    /// </summary>
    public void Set(float width, float height, int numCard)
    {
        LayoutCard[] cards = GetComponentsInChildren<LayoutCard>();
        int count = Mathf.Max(1, numCard);
        float cardWidth = (width - space * (count - 1)) / count;

        for (int i = 0; i < cards.Length; i++)
        {
            RectTransform card = cards[i].GetComponent<RectTransform>();
            card.anchorMin = new Vector2(0f, 0.5f);
            card.anchorMax = new Vector2(0f, 0.5f);
            card.pivot = new Vector2(0f, 0.5f);
            card.sizeDelta = new Vector2(cardWidth, height);
            card.anchoredPosition = new Vector2(i * (cardWidth + space), 0f);
        }

        float tableWidth = cards.Length > 0 ? cards.Length * cardWidth + (cards.Length - 1) * space : 0f;
        RectTransform table = GetComponent<RectTransform>();
        table.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(width, tableWidth));
        table.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    /// <summary>
    /// Fits all the active cards into width, keeping the gap fixed.
    /// </summary>
    public void SetFixedSpace(float width, float height)
    {
        Set(width, height, GetComponentsInChildren<LayoutCard>().Length);
    }

    /// <summary>
    /// Gives every card the font size and lays out its sections for its new size.
    /// </summary>
    public void UpdateAllCard(float fontSize)
    {
        foreach (LayoutCard card in GetComponentsInChildren<LayoutCard>())
        {
            card.SetFontsSize(fontSize);
            card.UpdateLayout();
        }
    }
}
