/*
 * Represents one field spot that holds at most one jersey. It shows its state through child images
 * named glow, hit and NoPlace, its own image and its Text label. It reports pointer down, enter
 * and exit to SquadEventHandler together with the current lineup page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FieldPosition : MonoBehaviour , IPointerDownHandler , IPointerEnterHandler , IPointerExitHandler
{
	protected JerseyPlayerUI jerseyPlayer;

    public DataManager.PositionData Position
    {
        get
        {
            // Looked up from DataManager by this GameObject's name on every read, so the object's
            // name decides its position data.
            return Singleton<DataManager>.Instance.GetPositionDataByName(name);
        }
    }

    public JerseyPlayerUI JerseyPlayer => jerseyPlayer;

    public void SetGlow(bool isShow)
    {
        this.transform.Find("glow").GetComponent<Image>().enabled = isShow;

    }

    public void SetVisibleFieldPosition(bool isVisible)
    {
        Image fieldPosUI = GetComponent<Image>();
        // Only the alpha changes, so the tint comes back when the spot is shown again.
        fieldPosUI.color = new Color(fieldPosUI.color.r, fieldPosUI.color.g, fieldPosUI.color.b, isVisible ? 1f : 0f);
        this.transform.Find("Text").GetComponent<Text>().enabled = isVisible;
    }

    public void SetForbidPosition(bool isForbid)
    {
        // Besides showing the NoPlace overlay, turning off interactable and blocksRaycasts stops
        // this spot and its children from receiving pointer and drop events.
        GameObject noPlace = this.transform.Find("NoPlace").gameObject;
        noPlace.SetActive(isForbid);
        noPlace.GetComponent<Image>().enabled = isForbid;
        CanvasGroup cv = this.transform.GetComponent<CanvasGroup>();
        cv.interactable = !isForbid;
        cv.blocksRaycasts = !isForbid;

    }

    public void SetHit(bool isShow)
    {
        this.transform.Find("hit").GetComponent<Image>().enabled = isShow;
    }

    public void SetPositionVisual(bool glow, bool visibleFieldPos, bool forbidPos = false, bool hit = false)
    {
		this.SetGlow(glow);
		this.SetVisibleFieldPosition(visibleFieldPos);
        this.SetForbidPosition(forbidPos);
        this.SetHit(hit);
    }

	/// <summary>
	/// Reparents without keeping the world position, then centres the jersey and resets its scale
	/// so it sits at the spot's origin at unit size.
	/// </summary>
	public void AddPlayer(JerseyPlayerUI entity)
	{
		entity.transform.SetParent (this.transform, false);
		entity.transform.localPosition = Vector3.zero;
		entity.transform.localScale = Vector3.one;
		this.jerseyPlayer = entity;
	}

	public void RemovePlayer()
	{
		// Only the reference is cleared; the jersey object stays parented here until something
		// moves it.
		this.jerseyPlayer = null;
	}

    public void SetHilight(bool enabled)
    {
        SetGlow(enabled);
    }
    public void OnPointerDown(PointerEventData pointerEventData)
    {
        SquadEventHandler.OnPointerDown(this, GetCurrentPage(), SquadSubsTable.ROLE.UNDEFINED);
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        SquadEventHandler.OnPointerEnter(this, GetCurrentPage(), SquadSubsTable.ROLE.UNDEFINED);
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        // An exit while the pointer is still inside this rectangle, such as moving onto a child,
        // is ignored.
        if (RectTransformUtility.RectangleContainsScreenPoint(this.transform as RectTransform, pointerEventData.position, Camera.main))
            return;
        SquadEventHandler.OnPointerExit(pointerEventData.delta, this, GetCurrentPage(), SquadSubsTable.ROLE.UNDEFINED);
    }
    private SquadLineUpTable.PAGE GetCurrentPage()
    {
        // Without a SquadContent instance the page is UNDEFINED.
        if (SquadContent.inst != null)
            return SquadContent.inst.SquadLineUpTable.GetPage();
        else
            return SquadLineUpTable.PAGE.UNDEFINED;
    }
}
