/*
 * Handles one drop slot of the table. EventSystem pointer enter, exit and drop are relayed as
 * events, and Start ties exit to clearing the hover flag. The state plus the isPromoting and
 * isPlayerOver flags decide in updateState which of the lock, drop and promoting groups is
 * visible. Lock compares club fame with the threshold to open or lock the slot. DropPlayer accepts
 * a player only when the slot is open and hovered. PromotingPlayer and StartPromoting mark
 * promotion, and Reset and CanclePromoting clear it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PromoteSlot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private int id;

    [Header("Lock")]
    [SerializeField]
    private GameObject lockGroup;
    [SerializeField]
    private TextMeshProUGUI lockText;
    [SerializeField]
    private long unlockFame;
    [SerializeField]
    private long currentFame;
    [SerializeField]
    private bool isUnlock = false;

    [Header("Promoting")]
    [SerializeField]
    private GameObject promotingGroup;
    [SerializeField]
    private Button closePromotingButton;
    [SerializeField]
    private TextMeshProUGUI numberText;
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private TextMeshProUGUI fameText;
    [SerializeField]
    private TextMeshProUGUI addFameText;
    [SerializeField]
    private Image fameUpImage;

    [Header("Drop")]
    [SerializeField]
    private GameObject dropGroup;
    [SerializeField]
    private GameObject activeDropGroup;
    [SerializeField]
    private GameObject deactiveDropGroup;

    /// <summary>
    /// Set by DropPlayer, PromotingPlayer and SwicthPlayer; cleared only by RemovePlayer.
    /// </summary>
    public PlayerData Player { get; private set; }

    public event Action OnEnter;
    public event Action OnExit;
    public event Action OnDrop;
    public event Action OnRemovePlayer;

    [Header("For Check State")]
    [SerializeField]
    private STATE state;
    public enum STATE
    {
        LOCK,
        CAN_DROP,
        DISABLE,
        HAS_PLAYER,
        PROMOTING
    }

    /// <summary>
    /// Changed only by OverSlot while in CAN_DROP and cleared by Reset. It must be true for
    /// DropPlayer to succeed.
    /// </summary>
    [SerializeField]
    private bool isPlayerOver = false;
    /// <summary>
    /// Lets HAS_PLAYER and CAN_DROP render their promoting variants without a separate state value.
    /// </summary>
    [SerializeField]
    private bool isPromoting = false;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (OnEnter != null)
        {
            OnEnter();
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (OnExit != null)
        {
            OnExit();
        }
    }

    void IDropHandler.OnDrop(PointerEventData eventData)
    {
        if (OnDrop != null)
        {
            OnDrop();
        }
    }

    void Start()
    {
        // Only exit is subscribed here. Nothing in this class sets hover to true, so
        // OverSlot(true) has to come from outside.
        OnExit += () => { OverSlot(false); };
        closePromotingButton.onClick.AddListener(RemovePlayer);
    }

    /// <summary>
    /// Clears both flags and reopens or relocks the slot by isUnlock; Player is left as it was.
    /// </summary>
    public void Reset()
    {  
        isPlayerOver = false;
        isPromoting = false;
        if (isUnlock)
        {
            state = STATE.CAN_DROP;
        }
        else
        {
            state = STATE.LOCK;
        }
        updateState();  
    }

    public bool HasPlayer()
    {
        return state == STATE.HAS_PLAYER;
    }

    public bool IsUnLock()
    {
        return isUnlock;
    }

    /// <summary>
    /// For example, clubFame 1200 with threshold 1000 unlocks the slot, giving DISABLE if promoting
    /// or else CAN_DROP. At 800 it locks and shows "800/1000". The state is overwritten whatever it
    /// was before, including HAS_PLAYER.
    /// </summary>
    public void Lock(long clubFame, int unlockClubFame)
    {
        unlockFame = unlockClubFame;
        currentFame = clubFame;
        setLockData(currentFame, unlockFame);
        if (currentFame >= unlockFame)
        {
            isUnlock = true;
        }
        else
        {
            isUnlock = false;
        }

        if (isUnlock)
        {
            state = isPromoting ? STATE.DISABLE : STATE.CAN_DROP;
        }
        else
        {
            state = STATE.LOCK;
        }
        updateState();
    }

    /// <summary>
    /// Hover is recorded only in CAN_DROP, but widgets refresh in every state.
    /// </summary>
    public void OverSlot(bool isOver)
    {
        if (state == STATE.CAN_DROP)
        {
            isPlayerOver = isOver;
        }
        updateState();
    }

    /// <summary>
    /// State and widgets change before OnRemovePlayer fires, and Player is cleared only afterwards,
    /// so listeners can still read the removed player through Player.
    /// </summary>
    public void RemovePlayer()
    {
        if (state == STATE.HAS_PLAYER)
        {
            state = STATE.CAN_DROP;
            updateState();

            if(OnRemovePlayer != null)
            {
                OnRemovePlayer();
            }
            removePlayerOnSlot();
        }
    }

    public void SwicthPlayer(PlayerData player)
    {
        if(state == STATE.HAS_PLAYER)
        {
            state = STATE.CAN_DROP;
            updateState();

            Player = player;
        }
    }

    void removePlayerOnSlot()
    {
        Player = null; 
    }

    /// <summary>
    /// Needs both CAN_DROP and a prior OverSlot(true). Returns false otherwise, leaving Player and
    /// the widgets unchanged.
    /// </summary>
    public bool DropPlayer(PlayerData player)
    {       
        if (state == STATE.CAN_DROP && isPlayerOver)
        {
            Player = player;
            setPlayerData(string.Format("{0} {1}", player.FirstName, player.LastName), player.ShirtNumber, player.PlayerFame);
            state = STATE.HAS_PLAYER;
            updateState();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Forces HAS_PLAYER whatever the current state. This shows the fame gain and hides the close
    /// button, so the player can't be removed mid-promotion.
    /// </summary>
    public void PromotingPlayer(PlayerData player, int addFame)
    {
        state = STATE.HAS_PLAYER;
        isPromoting = true;
        Player = player;
        setPlayerData(string.Format("{0} {1}", player.FirstName, player.LastName), player.ShirtNumber, player.PlayerFame, addFame);
        updateState();
    }

    public void StartPromoting()
    {
        isPromoting = true;
        updateState();
    }

    /// <summary>
    /// Goes to CAN_DROP without checking isUnlock, and keeps Player.
    /// </summary>
    public void CanclePromoting()
    {
        isPromoting = false;
        state = STATE.CAN_DROP;
        updateState();
    }

    private void updateState()
    {
        print("state " + state);
        switch (state)
        {
            case STATE.LOCK:
                lockGroup.SetActive(true);
                dropGroup.SetActive(false);
                promotingGroup.SetActive(false);
                break;
            case STATE.CAN_DROP:
                if (!isPromoting)
                {
                    lockGroup.SetActive(false);
                    dropGroup.SetActive(true);
                    promotingGroup.SetActive(false);
                    // Not hovered shows the active drop art; hovered shows the deactive art.
                    activeDropGroup.SetActive(!isPlayerOver);
                    deactiveDropGroup.SetActive(isPlayerOver);
                }
                else
                {
                    lockGroup.SetActive(false);
                    dropGroup.SetActive(true);
                    promotingGroup.SetActive(false);
                    activeDropGroup.SetActive(false);
                    deactiveDropGroup.SetActive(true);
                }
                break;
            case STATE.DISABLE:
                lockGroup.SetActive(false);
                dropGroup.SetActive(true);
                promotingGroup.SetActive(false);
                activeDropGroup.SetActive(false);
                deactiveDropGroup.SetActive(true);
                break;
            case STATE.HAS_PLAYER:
                if (!isPromoting)
                {
                    fameUpImage.gameObject.SetActive(true);
                    lockGroup.SetActive(false);
                    dropGroup.SetActive(false);
                    promotingGroup.SetActive(true);
                    closePromotingButton.gameObject.SetActive(true);
                    addFameText.gameObject.SetActive(false);
                }
                else
                {
                    fameUpImage.gameObject.SetActive(true);
                    lockGroup.SetActive(false);
                    dropGroup.SetActive(false);
                    promotingGroup.SetActive(true);
                    closePromotingButton.gameObject.SetActive(false);
                    addFameText.gameObject.SetActive(true);
                }                 
                break;
        }
    }

    /// <summary>
    /// The int fame values widen to long for setLockData.
    /// </summary>
    void setAllData(string playerName, int playerNumber, int currentFame, int addFame, int clubFame, int unlockClubFame)
    {
        setLockData(clubFame, unlockClubFame);
        setPlayerData(playerName, playerNumber, currentFame, addFame);
    }

    void setLockData(long clubFame, long unlockClubFame)
    {
        lockText.text = string.Format("Total Club Fame to unlock\n{0}/{1}", clubFame, unlockClubFame);
    }

    void setPlayerData(string playerName, int playerNumber, int currentFame, int addFame)
    {
        setPlayerData(playerName, playerNumber, currentFame);
        setAddFame(addFame);
    }

    void setPlayerData(string playerName, int playerNumber, int currentFame)
    {
        // Names under 16 characters are shown whole. Longer ones become 13 characters plus "...",
        // so a 20-character name displays as 16.
        nameText.text = playerName.Length < 16 ? playerName : playerName.Substring(0, 13) + "...";
        numberText.text = playerNumber.ToString();
        fameText.text = currentFame.ToString();
    }

    void setAddFame(int addFame)
    {
        // For example, 25 displays as "(25)".
        addFameText.text = string.Format("({0})", addFame);
    }  

}
