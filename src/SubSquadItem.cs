/*
 * A slot in a substitute list that shows one player's index, name and shirt number, or turns fully
 * transparent when empty. It forwards drops, pointer enter and exit, and close-button clicks as
 * parameterless UnityEvents. The owning code must therefore know which slot raised an event from
 * the listener it added. Assigning PlayerData is what redraws the slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SubSquadItem : LongPressEventTrigger, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int Index;
    public SubSqaudTypes type;

    [SerializeField] private Button closeButton;
    [SerializeField] private TextMeshProUGUI playerName;
    [SerializeField] private TextMeshProUGUI playerNumber;
    [SerializeField] private TextMeshProUGUI playerIndex;

    private PlayerData playerData;

    /// <summary>
    /// The events are readonly and exposed only through getters, so other code can add listeners
    /// but cannot replace the events.
    /// </summary>
    private readonly UnityEvent onDropEvent = new UnityEvent();

    public UnityEvent OnDropEvent
    {
        get { return onDropEvent; }
    }

    private readonly UnityEvent onMoveOverEvent = new UnityEvent();

    public UnityEvent OnMoveOverEvent
    {
        get { return onMoveOverEvent; }
    }

    private readonly UnityEvent onMoveOutEvent = new UnityEvent();

    public UnityEvent OnMoveOutEvent
    {
        get { return onMoveOutEvent; }
    }

    private readonly UnityEvent onRemoveButtonClickEvent = new UnityEvent();

    public UnityEvent OnRemoveButtonClickEvent
    {
        get { return onRemoveButtonClickEvent; }
    }

    public PlayerData PlayerData
    {
        get
        {
            return playerData;
        }
        set
        {
            playerData = value;
        
            // Setting null only hides the slot through CanvasGroup alpha; the texts keep the
            // previous player's values.
            if (playerData == null)
            {
                SetEmpty();
            }
            else
                SetData(playerData.FirstName, playerData.LastName, playerData.ShirtNumber);
        }
    }

    void Awake()
    {
        // The base Awake runs first so the LongPressEventTrigger setup happens. The close button
        // then invokes the remove event directly.
        base.Awake();
        closeButton.onClick.AddListener(onRemoveButtonClickEvent.Invoke);
    }

    private void SetData(string firstName, string lastName, int playerNumber)
    {
        SetShow();
        this.playerNumber.text = playerNumber.ToString();
        // Index is read only when data is drawn, so a later change to Index shows up only after
        // PlayerData is set again.
        playerIndex.text = Index + ".";
        playerName.text = string.Format("{0}", PlayerUtils.FormatName(firstName, lastName, 12));
    }

    public void SetCanSwap(bool canSwap)
    {
        // Empty slots return at once and show no popup. Otherwise the name is redrawn, and when
        // canSwap is false a localized cannot-swap message appears in the TopMenu backdrop popup.
        if (playerData == null)
            return;
        playerName.text = PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12);
        if (!canSwap)
        {
            TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Sqaud.cannot_swap));
            TopMenu.Instance.Menu.PlayShowBackDropPopup();
        }
    }

    public void SetCloseButtonVisible(bool isOpen)
    {
        closeButton.gameObject.SetActive(isOpen); 
    }

    private void SetEmpty()
    {
        // Needs a CanvasGroup on the same object. Alpha 0 hides the slot without deactivating it,
        // so it still receives pointer and drop events.
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }

    private void SetShow()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
    }

    void IDropHandler.OnDrop(PointerEventData eventData)
    {
        onDropEvent.Invoke();
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        onMoveOverEvent.Invoke();
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        onMoveOutEvent.Invoke();
    }

    public void SetBackgroundMaterial(Material mat)
    {
        GetComponent<Image>().material = mat;
    }
}
