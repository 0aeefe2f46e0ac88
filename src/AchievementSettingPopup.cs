/*
 * Lets the player place the current achievement sticker into one of three slots (key 1 top, 2
 * right, 3 left) and send the new layout to the server. OnEnable clears the visuals and copies the
 * user's active-sticker map into setSticker, so SetPopupData should run after the popup is
 * enabled. SetPopupData draws the stickers already placed, ticks the slot that holds this sticker,
 * and takes that entry out of the copy. It then records the starting toggle states so
 * SetStickerToggle enables the confirm button only after a change. On confirm, setAchievement
 * writes the sticker into the chosen slot and sends the map through NetworkController; the success
 * steps run in that call's completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class AchievementSettingPopup : BasePopup
{
    [SerializeField] private Button confirmButton;
    [SerializeField] private Image achievementImage;
    [SerializeField] private Image stickerTop;
    [SerializeField] private Image stickerRight;
    [SerializeField] private Image stickerLeft;
    [SerializeField] private Image assignedTop;
    [SerializeField] private Image assignedRight;
    [SerializeField] private Image assignedLeft;
    [SerializeField] private Image selectSlotTop;
    [SerializeField] private Image selectSlotRight;
    [SerializeField] private Image selectSlotLeft;
    [SerializeField] private TextMeshProUGUI achievementName;

    [SerializeField] private Toggle slotTop;
    [SerializeField] private Toggle slotRight;
    [SerializeField] private Toggle slotLeft;

    /// <summary>
    /// Slot number (1 top, 2 right, 3 left) mapped to sticker ID; a working copy of the user's map,
    /// edited locally before it is sent.
    /// </summary>
    private Dictionary<int, int> setSticker = new Dictionary<int, int>();
    private int stickerID;
    /// <summary>
    /// Slot chosen by the toggles, or 0 when none is on; setAchievement only writes to the map when
    /// it is non-zero.
    /// </summary>
    private int savePosition;
    /// <summary>
    /// Toggle states right after SetPopupData, used as the baseline for enabling the confirm
    /// button.
    /// </summary>
    private bool isSlotTopToggle;
    private bool isSlotRightToggle;
    private bool isSlotLeftToggle;

    private Sprite stickerSprite;
    System.Action callback;

    void Start ()
    {
        confirmButton.onClick.AddListener (setAchievement);
    }

    void OnEnable()
    {
        //Clear currnet set
        slotTop.isOn = false;
        slotRight.isOn = false;
        slotLeft.isOn = false;
        assignedTop.sprite = null;
        assignedRight.sprite = null;
        assignedLeft.sprite = null;
        assignedTop.gameObject.SetActive(false);
        assignedRight.gameObject.SetActive(false);
        assignedLeft.gameObject.SetActive(false);
        stickerTop.gameObject.SetActive(false);
        stickerRight.gameObject.SetActive(false);
        stickerLeft.gameObject.SetActive(false);
        // A copy, so the removal in SetSignedStcker and the write in setAchievement do not touch
        // UserData's own dictionary.
        setSticker = new Dictionary<int, int>(Singleton<UserManager>.Instance.UserData.ActiveAchievementSticker);
    }

    public void SetPopupData(DataManager.AchievementData data, Action action)
    {
        callback = action;
        stickerID = data.ID;
        stickerSprite = StickerManager.Instance.GetAchievementStickerSprite(stickerID);
        // Must run before SetSignedStcker removes this sticker's entry, so its slot still gets an
        // image; SetStickerToggle then hides that image because the slot's toggle is on.
        SetAssignedStcker();
        //Check stikcer is set => if true remain position                
        SetSignedStcker();
        // Captured after SetSignedStcker has set the toggles, so the baseline is the sticker's
        // saved placement.
        isSlotTopToggle = slotTop.isOn;
        isSlotRightToggle = slotRight.isOn;
        isSlotLeftToggle = slotLeft.isOn;
        SetStickerToggle();        
        achievementImage.sprite = stickerSprite;
        achievementName.text = Singleton<LocalizationManager>.Instance.GetText(data.Name);
    }

    public void SetAssignedStcker()
    {
        // Keys other than 1–3 are skipped; slots with no entry keep the hidden state set in
        // OnEnable.
        foreach (KeyValuePair<int,int> entry in setSticker)
        {
            switch (entry.Key)
            {
                case 1:
                    assignedTop.gameObject.SetActive(true);
                    assignedTop.sprite = StickerManager.Instance.GetAchievementStickerSprite(entry.Value);
                    break;
                case 2:
                    assignedRight.gameObject.SetActive(true);
                    assignedRight.sprite = StickerManager.Instance.GetAchievementStickerSprite(entry.Value);
                    break;
                case 3:
                    assignedLeft.gameObject.SetActive(true);
                    assignedLeft.sprite = StickerManager.Instance.GetAchievementStickerSprite(entry.Value);
                    break;
            }
        }
    }

    public void SetSignedStcker()
    {
        // 0 means the sticker is not placed; slot keys start at 1, so 0 cannot clash with a real
        // slot.
        int setIndex = 0;
        foreach(KeyValuePair<int,int> entry in setSticker)
        {
            switch (entry.Key)
            {
                case 1:
                    // A slot holding a different sticker gets its toggle turned off, so only slots
                    // with this sticker end up ticked.
                    slotTop.isOn = (entry.Value == stickerID);
                    break;
                case 2:
                    slotRight.isOn = (entry.Value == stickerID);
                    break;
                case 3:
                    slotLeft.isOn = (entry.Value == stickerID);
                    break;
            }
            // If the sticker appears in more than one slot, the last one enumerated wins and only
            // that entry is removed.
            if (entry.Value == stickerID)
                setIndex = entry.Key;
        }
        if(setIndex != 0)
        {
            // Taking the sticker out means saving it elsewhere moves it instead of copying it.
            // Example: map {1:5, 2:7}, stickerID 7 ticks the right slot and leaves {1:5}. Choosing
            // top then sends {1:7}. Unticking every slot sends {1:5}, which drops the sticker.
            setSticker.Remove(setIndex);
        }
        
    }

    public void SetStickerToggle()
    {
        stickerTop.sprite = stickerSprite;
        stickerRight.sprite = stickerSprite;
        stickerLeft.sprite = stickerSprite;
        // A slot shows its saved sticker only when it is not selected and has a sprite; a selected
        // slot shows the current sticker instead.
        assignedTop.gameObject.SetActive(!slotTop.isOn && assignedTop.sprite != null);
        assignedRight.gameObject.SetActive(!slotRight.isOn && assignedRight.sprite != null);
        assignedLeft.gameObject.SetActive(!slotLeft.isOn && assignedLeft.sprite != null);
        stickerTop.gameObject.SetActive(slotTop.isOn);
        stickerRight.gameObject.SetActive(slotRight.isOn);
        stickerLeft.gameObject.SetActive(slotLeft.isOn);
        // If several toggles are on, the first in the order top, right, left decides the slot.
        if (slotTop.isOn)
        {
            savePosition = 1;
        }
        else if (slotRight.isOn)
        {
            savePosition = 2;
        }
        else if (slotLeft.isOn)
        {
            savePosition = 3;
        }
        else
        {
            savePosition = 0;
        }
        //Judge if the toggle is not changed.
        //If the toggle is not changed. ==> dosen't enable confirm button
        confirmButton.interactable = (slotTop.isOn != isSlotTopToggle || slotRight.isOn != isSlotRightToggle || slotLeft.isOn != isSlotLeftToggle);
    }

    void setAchievement()
    {
        // With no slot chosen, the map is sent without this sticker, which removes it from the
        // layout.
        if (savePosition != 0)
        {
            // Overwrites whatever sticker already occupied that slot.
            setSticker[savePosition] = stickerID;
        }
        
        // The notice, the callback and the close run only inside the completion callback. callback
        // is called without a null check, so SetPopupData must be given an action.
        StartCoroutine(NetworkController.Instance.UpdateActiveSticker(setSticker, (UnityAction)(() => {
            //Update the position state
            SetAssignedStcker();
            TopMenu.Instance.Menu.SetBackDropPopupText("This sticker has been selected");
            TopMenu.Instance.Menu.PlayShowBackDropPopup();
            callback();
            Deactivate();
        })));
        
        
    }
}
