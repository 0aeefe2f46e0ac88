/*
 * A squad slot that also shows a numbered order tag, whose sprite and text colour are set as one
 * of three fixed pairs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class JerserPlayerSlotUI_OrderTag : JerserPlayerSlotUI
{
	[SerializeField]
	private TextMeshProUGUI numberOrder;
	[SerializeField]
	private int order;
	[Header("Set sprite")]
	[SerializeField]
	private Image tagImage;
	[SerializeField]
	private Sprite redTagSprite;
	[SerializeField]
	private Sprite blueTagSprite;
	[SerializeField]
	private Sprite whiteTagSprite;
	[SerializeField]
	private Color redTagTextColor;
	[SerializeField]
	private Color blueTagTextColor;
	[SerializeField]
	private Color whiteTagTextColor;
	public void SetOrder(int order)
	{
		// The value is stored and also shown as plain text, so SetOrder(3) displays "3".
		this.order = order;
		numberOrder.text = order.ToString();
	}
	public void SetTagBatman()
	{
		// Each SetTag method swaps the tag sprite and the number colour together, so the text
		// keeps the colour paired with its background.
		tagImage.sprite = redTagSprite;
		numberOrder.color = redTagTextColor;
	}
	public void SetTagBowler()
	{
		tagImage.sprite = blueTagSprite;
		numberOrder.color = blueTagTextColor;
	}
	public void SetTagSubs()
	{
		tagImage.sprite = whiteTagSprite;
		numberOrder.color = whiteTagTextColor;
	}
}
