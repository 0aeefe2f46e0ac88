/*
 * Announces a newly signed player by playing a sound, showing a formatted name and a row of stars
 * derived from the player's CA, and letting the player button open a PlayerViewPopup for that
 * player. An optional countdown set through SetAutoCloseAndPlayerButtonInteractable is run down in
 * Update, and the popup closes when it expires. OnDisable clears the countdown and re-enables the
 * button, so a reused popup starts with neither.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerSignedPopup : BasePopup
{
    #region VARIABLES
    
    [SerializeField] private Button playerButton;
    [SerializeField] private List<RectTransform> starList;
    [SerializeField] private Text  playerName;
    
    public PlayerData Player = null;
    /// <summary>
    /// Seconds left before the popup closes itself; null means no countdown is running.
    /// </summary>
    private float? autoCloseInSeconds = null;
    
    #endregion

    private void Start()
    {
        // Uses whatever Player holds at click time, so SetPlayerData must have been called first;
        // this popup is despawned after the view opens.
        playerButton.onClick.AddListener(delegate {
            PlayerViewPopup popup = (PlayerViewPopup) UIManager.inst.SpawnPopup("PlayerViewPopup"); 
            popup.LoadPlayerData(Player, Singleton<UserManager>.Instance.ClubData.ID, false, false, false, false, null, null);
            UIManager.inst.DespawnPopup("PlayerSignedPopup");
        });
    }

    private void OnDisable()
    {
        this.autoCloseInSeconds = null;
        this.playerButton.interactable = true;
    }
    
    public void SetPlayerData(PlayerData playerData)
    {
        SoundManager.Instance.Play("congrat");

        Player = playerData;
        this.SetPlayerData(
            Player.FirstName,
            Player.LastName,
            QualityUtil.GetStarFromCA(Player.CA)
        );
    }
    
    private void SetPlayerData(
        string firstName,
        string lastName,
        int star
    )
    {
        SetPlayername(firstName, lastName);

        for (int i = 0; i < starList.Count - 1; i++)
        {
            starList[i].gameObject.SetActive(i < star);
        }
    }

    public void SetAutoCloseAndPlayerButtonInteractable(float autoCloseInSeconds, bool isPlayerButtonInteractable)
    {
        this.autoCloseInSeconds = autoCloseInSeconds;
        this.playerButton.interactable = isPlayerButtonInteractable;
    }

    public void SetPlayername(string firstName, string lastName)
    {
        playerName.text = PlayerUtils.FormatName(firstName, lastName, 12);
    }

    /// <summary>
    /// Subtracts each frame's delta from the remaining time. For example, 1.0 seconds at a steady
    /// 0.02 per frame reaches zero around the 50th frame and deactivates the popup.
    /// </summary>
    private void Update()
    {
        if (!this.autoCloseInSeconds.HasValue)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        float curTime = this.autoCloseInSeconds.Value - deltaTime;
        if (curTime <= 0)
        {
            // Finished
            this.autoCloseInSeconds = null;
            this.Deactivate();
            return;
        }
        
        this.autoCloseInSeconds = curTime;
    }
}
