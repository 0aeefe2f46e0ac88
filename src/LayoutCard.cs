/*
 * Scales a card's UI sections from a reference design size to the card's actual size and stacks
 * them from the bottom up. UpdateLayout divides the card rect by the reference width and height,
 * scales the reference measurements by those ratios, and anchors each section along the card's
 * bottom edge. It then places intensity, detail, image and title in that order, each above the
 * previous one. SetFontsSize sets one font size on the front and back texts, and Start fills in
 * the back description rect if it was left empty.
 */
using UnityEngine;

using TMPro;

/// <summary>
/// ExecuteInEditMode makes Start and Update run in the editor as well, so Start's child lookup also
/// happens outside play mode.
/// </summary>
[ExecuteInEditMode]
public class LayoutCard : MonoBehaviour
{

	/// <summary>
	/// UpdateLayout writes these ratios; they are serialized so the last computed values show in
	/// the Inspector.
	/// </summary>
	[Header("Card")]
	[SerializeField]
	private float ratio_height;

	[SerializeField]
	private float ratio_width;


	/// <summary>
	/// Measurements of the card at its design size. UpdateLayout divides by width_ref and
	/// height_ref, so both must be nonzero.
	/// </summary>
	[Header("RefSize")]
	[SerializeField]
	private float width_ref;
	[SerializeField]
	private float height_ref;
	[SerializeField]
	private float bottom_ref;
	[SerializeField]
	private float space_ref;
	[SerializeField]
	private float borderSide_ref;
	[SerializeField]
	private float borderTop_ref;


	[Header("NewSize")]
	[SerializeField]
	private float width;
	[SerializeField]
	private float height;
	[SerializeField]
	private float bottom;
	[SerializeField]
	private float space;
	[SerializeField]
	private float borderSide;
	[SerializeField]
	private float borderTop;

	/// <summary>
	/// Section heights in reference units; UpdateLayout multiplies each one by ratio_height.
	/// </summary>
	[Header("SetSize")]
	[SerializeField]
	private float title_height;
	[SerializeField]
	private float image_height;
	[SerializeField]
	private float detail_height;
	[SerializeField]
	private float intensity_height;
	[SerializeField]
	private float backcard_height;
	[SerializeField]
	private float borderBottom = 3f;


	[SerializeField]
	private RectTransform rect_card;
	[SerializeField]
	private RectTransform rect_title;
	[SerializeField]
	private RectTransform rect_image;
	[SerializeField]
	private RectTransform rect_detail;
	[SerializeField]
	private RectTransform rect_intensity;
	[SerializeField]
	private RectTransform rect_backcard;
	[SerializeField]
	private RectTransform rect_back_description;


	[Header("Text")]
	[Space(10)]
	[SerializeField]
	private TextMeshProUGUI tx_cardName;

	[Header("Text FrontCard")]
	[SerializeField]
	private TextMeshProUGUI tx_description;
	[SerializeField]
	private TextMeshProUGUI tx_intensityTitle;
	[SerializeField]
	private TextMeshProUGUI tx_intensityText;

	[Header("Text BackCard")]
	[SerializeField]
	private TextMeshProUGUI tx_back_title;
	[SerializeField]
	private TextMeshProUGUI tx_back_intensityTitle;
	[SerializeField]
	private TextMeshProUGUI tx_back_intensityText;
	[SerializeField]
	private TextMeshProUGUI tx_back_attributeTitle;
	[SerializeField]
	private TextMeshProUGUI tx_back_attributeText1;
	[SerializeField]
	private TextMeshProUGUI tx_back_attributeText2;
	[SerializeField]
	private TextMeshProUGUI tx_back_descriptionText;


	// Use this for initialization
	void Start ()
	{
		// The child path is searched only when the Inspector left this field empty.
		if(rect_back_description == null)
		{
			rect_back_description = transform.Find("BackGroup/DescriptionGroup").
				GetComponent<RectTransform>();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Every text except tx_cardName gets the same size, so all nine of these references must be
	/// assigned.
	/// </summary>
	public void SetFontsSize(float size)
	{
		tx_description.fontSize = size;
		tx_intensityTitle.fontSize = size;
		tx_intensityText.fontSize = size;

		tx_back_title.fontSize = size;
		tx_back_intensityTitle.fontSize = size;
		tx_back_intensityText.fontSize = size;
		tx_back_attributeTitle.fontSize = size;
		tx_back_attributeText1.fontSize = size;
		tx_back_attributeText2.fontSize = size;
		tx_back_descriptionText.fontSize = size;
	}

	public void UpdateLayout()
	{

		// For example, a card 400 units tall with height_ref 200 gives ratio_height 2, which
		// doubles every vertical reference value.
		ratio_height = rect_card.rect.height/height_ref;
		ratio_width = rect_card.rect.width/width_ref;

		width = width_ref * ratio_width;
		height = height_ref * ratio_height;
		bottom = bottom_ref * ratio_height;
		space = space_ref * ratio_height;
		borderSide = borderSide_ref * ratio_width;
		borderTop = borderTop_ref * ratio_height;


		{
			// A bottom-centre pivot and anchors stretched along the bottom edge make
			// anchoredPosition.y the distance from the card's bottom and sizeDelta.y the real
			// height.
			rect_title.pivot = new Vector2(0.5f, 0);
			rect_title.anchorMin = new Vector2(0, 0);
			rect_title.anchorMax = new Vector2(1, 0);

			rect_image.pivot = new Vector2(0.5f, 0);
			rect_image.anchorMin = new Vector2(0, 0);
			rect_image.anchorMax = new Vector2(1, 0);

			rect_detail.pivot = new Vector2(0.5f, 0);
			rect_detail.anchorMin = new Vector2(0, 0);
			rect_detail.anchorMax = new Vector2(1, 0);

			rect_intensity.pivot = new Vector2(0.5f, 0);
			rect_intensity.anchorMin = new Vector2(0, 0);
			rect_intensity.anchorMax = new Vector2(1, 0);

			rect_backcard.pivot = new Vector2(0.5f, 0);
			rect_backcard.anchorMin = new Vector2(0, 0);
			rect_backcard.anchorMax = new Vector2(1, 0);
		}

		{
			// Each section is positioned from the one below it, so these assignments must stay in
			// this order. Continuing the example with space_ref 5 and intensity_height 20,
			// intensity is 40 tall and detail starts at 50. A detail_height of 30 then puts the
			// image at 50 + 60 + 10 = 120.
			rect_intensity.sizeDelta = new Vector2(0, ratio_height * intensity_height);

			rect_detail.anchoredPosition = new Vector2(0, rect_intensity.sizeDelta.y + space);
			// With horizontal stretch anchors, an x of -borderSide makes the rect borderSide
			// narrower than the card, split evenly between both sides.
			rect_detail.sizeDelta = new Vector2(-borderSide, ratio_height * detail_height);

			rect_image.anchoredPosition = new Vector2(0, rect_detail.anchoredPosition.y + rect_detail.sizeDelta.y + space);
			rect_image.sizeDelta = new Vector2(-borderSide, ratio_height * image_height);

			rect_title.anchoredPosition = new Vector2(0, rect_image.anchoredPosition.y + rect_image.sizeDelta.y + space);
			rect_title.sizeDelta = new Vector2(-borderSide, ratio_height * title_height);

			// The back panel ignores the front stack and sits one space above the card's bottom.
			rect_backcard.anchoredPosition = new Vector2(0,space);
			rect_backcard.sizeDelta = new Vector2(-borderSide, ratio_height * backcard_height);

			// This method does not set this rect's anchors or pivot. Its height is backcard_height
			// minus borderBottom, scaled by ratio_height.
			if(rect_back_description != null)
			{
				rect_back_description.sizeDelta = new Vector2(-borderSide, 
					ratio_height * (backcard_height - borderBottom));
			}
		}
	}
}
