/*
 * Runs a three-slot emblem reel while a cup opponent is being matched, and counts down whole
 * seconds from MAX_INTERVAL. Spin starts step 1, in which Update moves the items down each frame
 * and moves the bottom one back to the top with a random emblem from the mask/Temp pool. Once
 * matchingTime has passed and CupMatchingAnimationPopup.opponentClubEmblem is set, that emblem is
 * placed into the reel. Step 2 then tweens the reel so the result settles in the middle slot,
 * fades the backgrounds, hides the other two items and calls popup.OnMatchingFinished. Init resets
 * positions, speed and flags for a new run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal class CupMatchingSpinner : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI secondText;

	[SerializeField]
	private Image bg1;

	[SerializeField]
	private Image bg2;

	[SerializeField]
	private Image Separator1;

	[SerializeField]
	private Image Separator2;

	[SerializeField]
	private CupMatchingAnimationPopup popup;

	private const float SPIN_DISTANCE_Y = -350f;

	private const float SPIN_ITEM_OFFSET = 250f;

	private const float SPIN_SPEED = -13.333333f;

	private const float SPIN_SPEED_DECREASE = -2.222222f;

	private const float SPIN_SPEED_MIN = -2.222222f;

	private const float SPINNING_STEP2_TIME_FACTOR = 0.05f;

	private const int NUM_ITEM = 3;

	private const string ITEM_ROOT_NAME = "mask/Root/Emblem";

	private const string TEMP_EMBLEM_ROOT_NAME = "mask/Temp";

	public const float MAX_INTERVAL = 10f;

	private bool intialized;

	private bool isSetResultEmblem;

	private bool isWaitResultEmblem = true;

	private bool isSpinnigTimeout;

	private bool spinningStep1;

	private bool spinningStep2;

	private float matchingTime;

	private float spinningTime;

	private float spinSpeed = SPIN_SPEED;

	private float[] spinningStep2StartPosY = new float[NUM_ITEM];

	private RectTransform[] items = new RectTransform[NUM_ITEM];

	private Transform tempEmblemRoot;

	/// <summary>
	/// Starting local y of the three items from top to bottom, spaced 250 apart to match
	/// SPIN_ITEM_OFFSET.
	/// </summary>
	private static float[] defaultItemPos = new float[NUM_ITEM] { 250f, 0f, -250f };

	private void Start()
	{
		InitItemsRef();
	}

	private void Update()
	{
		if (spinningStep1)
		{
			UpdateSpinningStep1(Time.deltaTime);
		}
	}

	public void Init()
	{
		InitItemsRef();
		InitItemsPos();
		ShowSpinnerBackground();
		SetActivatedItems(activated: true);
		isSpinnigTimeout = false;
		isSetResultEmblem = false;
		isWaitResultEmblem = true;
		spinSpeed = SPIN_SPEED;
	}

	/// <summary>
	/// Start and Init both call this, and the intialized flag makes the lookups run only once.
	/// </summary>
	private void InitItemsRef()
	{
		if (!intialized)
		{
			tempEmblemRoot = base.transform.Find("mask/Temp").GetComponent<Transform>();
			for (int i = 0; i < NUM_ITEM; i++)
			{
				items[i] = base.transform.Find("mask/Root/Emblem" + i).GetComponent<RectTransform>();
			}
			intialized = true;
		}
	}

	private void InitItemsPos()
	{
		for (int i = 0; i < NUM_ITEM; i++)
		{
			items[i].localPosition = new Vector3(0f, defaultItemPos[i], items[i].position.z);
		}
	}

	private void SetActivatedItems(bool activated)
	{
		for (int i = 0; i < NUM_ITEM; i++)
		{
			items[i].gameObject.SetActive(activated);
		}
	}

	public void Spin(float matchingTime)
	{
		this.matchingTime = matchingTime;
		SetActivatedItems(activated: true);
		spinningStep1 = true;
		spinningStep2 = false;
		spinningTime = MAX_INTERVAL;
		secondText.text = spinningTime.ToString();
	}

	private void UpdateSpinningStep1(float dt)
	{
		float deltaY = dt * spinSpeed;
		// Subtracting the negative decrease slows the downward speed until it reaches the floor:
		// from -13.33 it is about -11.11 after 1 s and is held at -2.22 after 5 s.
		spinSpeed -= SPIN_SPEED_DECREASE * dt;
		if (spinSpeed > SPIN_SPEED_MIN)
		{
			spinSpeed = SPIN_SPEED_MIN;
		}
		for (int i = 0; i < items.Length; i++)
		{
			Vector3 position = items[i].position;
			items[i].position = new Vector3(position.x, position.y + deltaY, position.z);
		}
		// When the last item falls below -350, the array is rotated so that item becomes items[0],
		// and it is placed 250 above items[1], at the top of the reel.
		if (items[items.Length - 1].transform.localPosition.y < SPIN_DISTANCE_Y)
		{
			RectTransform[] rotatedItems = new RectTransform[items.Length];
			for (int i = items.Length - 1; i > 0; i--)
			{
				rotatedItems[i] = items[i - 1];
			}
			rotatedItems[0] = items[items.Length - 1];
			items = rotatedItems;
			Vector3 localPosition = items[1].transform.localPosition;
			items[0].transform.localPosition = new Vector3(localPosition.x, localPosition.y + SPIN_ITEM_OFFSET, localPosition.z);
			// After the timeout, with the opponent emblem known, the first wrap puts that emblem
			// on the new top item. The next wrap gives one more random emblem and clears
			// isWaitResultEmblem, and later wraps keep their emblems.
			if (isSpinnigTimeout && CupMatchingAnimationPopup.opponentClubEmblem != null)
			{
				if (!isSetResultEmblem)
				{
					items[0].GetComponent<SetEmblemTemplate>().SetEmblemPattern(CupMatchingAnimationPopup.opponentClubEmblem);
					isSetResultEmblem = true;
					isWaitResultEmblem = true;
				}
				else if (isWaitResultEmblem)
				{
					SetRandomEmblem();
					isWaitResultEmblem = false;
				}
			}
			else
			{
				SetRandomEmblem();
			}
		}
		spinningTime -= dt;
		// The shown count is the ceiling clamped at 0, so 9.3 s left shows 10.
		int secondsLeft = Mathf.CeilToInt(spinningTime);
		secondsLeft = Mathf.Max(0, secondsLeft);
		secondText.text = secondsLeft.ToString();
		// With matchingTime 4, this point is reached when spinningTime falls to 6. The first such
		// frame only sets the flag. Step 1 ends once the result emblem has moved into items[1] and
		// that item has dropped below -12.5.
		if (spinningTime <= MAX_INTERVAL - matchingTime)
		{
			if (!isSpinnigTimeout)
			{
				isSpinnigTimeout = true;
				isSetResultEmblem = false;
			}
			else if (CupMatchingAnimationPopup.opponentClubEmblem != null && !isWaitResultEmblem && items[1].transform.localPosition.y < -12.5f)
			{
				OnSpinningStep1Completed();
			}
		}
	}

	/// <summary>
	/// Swaps the item at index for a random child of the temp root, which takes over its parent,
	/// local position and scale. The old item goes back into the pool, so emblems are reused rather
	/// than created.
	/// </summary>
	private void SetRandomEmblem(int index = 0)
	{
		RectTransform rectTransform = items[index];
		Transform child = tempEmblemRoot.GetChild(Random.Range(0, tempEmblemRoot.childCount));
		child.SetParent(rectTransform.parent);
		child.localPosition = rectTransform.localPosition;
		child.localScale = rectTransform.localScale;
		rectTransform.SetParent(tempEmblemRoot);
		items[index] = child.GetComponent<RectTransform>();
	}

	private void OnSpinningStep1Completed()
	{
		// Tween time is |distance / spinSpeed × 0.05|: with the middle item at -50 and speed
		// -2.22, 50 / 2.22 × 0.05 gives about 1.125 s.
		float distanceToCentre = 0f - items[1].transform.localPosition.y;
		float tweenTime = distanceToCentre / spinSpeed * SPINNING_STEP2_TIME_FACTOR;
		tweenTime = Mathf.Abs(tweenTime);
		for (int i = 0; i < items.Length; i++)
		{
			float y = items[i].transform.localPosition.y;
			spinningStep2StartPosY[i] = y;
		}
		// iTween calls UpdateSpinningStep2 and UpdateSpinningStep2Completed by name, so renaming
		// them breaks the tween callbacks; easeOutBack makes the reel overshoot slightly before it
		// settles.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", distanceToCentre, "time", tweenTime, "easetype", iTween.EaseType.easeOutBack, "onUpdate", "UpdateSpinningStep2", "oncomplete", "UpdateSpinningStep2Completed"));
		spinningStep1 = false;
		spinningStep2 = true;
	}

	/// <summary>
	/// Each item is offset from its recorded start y, so all three move together and the middle
	/// item ends at local y 0.
	/// </summary>
	private void UpdateSpinningStep2(float value)
	{
		for (int i = 0; i < NUM_ITEM; i++)
		{
			Vector3 localPosition = items[i].transform.localPosition;
			items[i].transform.localPosition = new Vector3(localPosition.x, spinningStep2StartPosY[i] + value, localPosition.z);
		}
	}

	private void UpdateSpinningStep2Completed()
	{
		spinningStep2 = false;
		HideSpinnerBackground();
		HideUnmatchedItems();
		popup.OnMatchingFinished();
	}

	private void HideUnmatchedItems()
	{
		items[0].gameObject.SetActive(value: false);
		items[2].gameObject.SetActive(value: false);
	}

	private void ShowSpinnerBackground()
	{
		bg1.color = Color.white;
		bg2.color = Color.white;
		Separator1.gameObject.SetActive(value: true);
		Separator2.gameObject.SetActive(value: true);
	}

	private void HideSpinnerBackground()
	{
		// The alpha fades from 1 to 0 over 0.8 s, applied by name through UpdateFadingBackgrounds.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.8f, "easetype", iTween.EaseType.easeOutQuad, "onUpdate", "UpdateFadingBackgrounds"));
		Separator1.gameObject.SetActive(value: false);
		Separator2.gameObject.SetActive(value: false);
	}

	private void UpdateFadingBackgrounds(float value)
	{
		bg1.color = new Color(1f, 1f, 1f, value);
		bg2.color = new Color(1f, 1f, 1f, value);
	}
}
