/*
 * Each squad slot wraps one JerseyPlayerUI and sends pointer presses, enters and exits to
 * SquadEventHandler. With each event it passes the current squad table page and, on the
 * substitutes page, a role taken from the slot's GameObject name. Start brings the jersey into
 * line with the lineup field's current view mode. Other methods pass data, mode and scale to the
 * jersey, or change its highlight and transparency.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JerserPlayerSlotUI : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    // --> Variable เกี่ยวกับ UI
    protected const string SUBSTITUTE_NODE_NAME = "JerseyPlayerSlot";
    protected const string RESERVE_NODE_NMAE = "ResJerseyPlayerSlot";

    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private JerseyPlayerUI jerseyPlayerUI;
    [SerializeField]
    private CanvasGroup jerseyCanvas;
    [SerializeField]
    private RectTransform frameRect;

    // --> Variable เกี่ยวกับ Drag เสื้อ
    private static Canvas dragCanvas = null;

    // --> Method เกี่ยวกับ Function ต่างๆ หรือเฉพาะเกี่ยวกับ Unity
    public JerseyPlayerUI GetJerseyUI() { return jerseyPlayerUI; }
    /// <summary>
    /// The full status icon flag is set before SetData because JerseyPlayerUI reads it while
    /// choosing the warning sprites.
    /// </summary>
    public void SetData(PlayerData data)
    {
        jerseyPlayerUI.SettingShowing(true);
        jerseyPlayerUI.SetData(data);
    }

    public void SwitchMode(JerseyPlayerUI.Mode mode) { jerseyPlayerUI.SwitchMode(mode); }
    /// <summary>
    /// Only x and y are scaled; z stays 1.
    /// </summary>
    public void SetScaleJersey(float scale) { jerseyPlayerUI.gameObject.transform.localScale = new Vector3(scale, scale, 1); }
    private void Start()
    {
        if (dragCanvas == null)
        {
            dragCanvas = UIManager.inst.JerseyCanvas.GetComponent<Canvas>();
            dragCanvas.sortingOrder = 22;
        }

        // A slot created after the view mode was switched still starts in the field's current
        // mode.
        var mode = SquadContent.inst.SquadLineUpField.GetPlayerViewMode();
        SwitchMode(mode);
    }

    public void SetSelect(bool isSelect)
    {
        // A selected slot is drawn at half opacity; deselecting restores full opacity.
        if (isSelect)
        {
            jerseyCanvas.alpha = 0.5f;
        }
        else
        {
            jerseyCanvas.alpha = 1f;
        }
    }

    public void SetHilight(bool enabled)
    {
        // The shirt number is read from the bound data, so SetData must have been given a non-null
        // player before highlighting.
        var shirtNumber = jerseyPlayerUI.GetData().ShirtNumber;
        jerseyPlayerUI.SetGrow(enabled);
        frameRect.gameObject.SetActive(enabled);

        if (enabled)
        {
            Debug.Log("Show Hilight: " + shirtNumber);
        }
        else
        {
            Debug.Log("Hide Hilight: " + shirtNumber);
        }
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        SquadEventHandler.OnPointerDown(this, GetCurrentPage(), GetCurrentRole());
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        SquadEventHandler.OnPointerEnter(this, GetCurrentPage(), GetCurrentRole());
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        // Exit events whose position still lies inside this slot's rectangle, converted with
        // Camera.main, are ignored. Only truly leaving the slot reaches the handler.
        if (RectTransformUtility.RectangleContainsScreenPoint(
            (RectTransform)this.transform,
            pointerEventData.position,
            Camera.main))
        {
            return;
        }

        SquadEventHandler.OnPointerExit(pointerEventData.delta, this, GetCurrentPage(), GetCurrentRole());
    }

    private SquadLineUpTable.PAGE GetCurrentPage()
    {
        return SquadContent.inst.SquadLineUpTable.GetPage();
    }

    /// <summary>
    /// A role is resolved only on the SUBS page. Every other page, and any name that matches
    /// neither prefix, yields UNDEFINED.
    /// </summary>
    private SquadSubsTable.ROLE GetCurrentRole()
    {
        var page = SquadContent.inst.SquadLineUpTable.GetPage();
        if (page != SquadLineUpTable.PAGE.SUBS) return SquadSubsTable.ROLE.UNDEFINED;

        if (name.StartsWith(SUBSTITUTE_NODE_NAME))
        {
            return SquadSubsTable.ROLE.SUBSTITUTE;
        }
        else if (name.StartsWith(RESERVE_NODE_NMAE))
        {
            return SquadSubsTable.ROLE.RESERVE;
        }
        else
        {
            return SquadSubsTable.ROLE.UNDEFINED;
        }
    }
}
