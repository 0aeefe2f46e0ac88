/*
 * Celebrates a player upgrade by playing a sound, showing the player's name and animating stars up
 * to the level derived from CA. Stars are hidden each time the popup is enabled. A coroutine then
 * reveals them, playing the earlier stars at once and the last reached star after a short delay.
 * The player button opens a PlayerViewPopup, and when that closes the popup re-reads the player
 * from the squad, so it either refreshes or closes if the player is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerUpgradePopup : BasePopup
{
    #region VARIABLES
    
    [SerializeField] private Button playerButton;
    [SerializeField] private Button facebookShareButton;
    [SerializeField] private List<Animator> starAnimation;
    [SerializeField] private Text  playerName;

    public PlayerData Player = null;
    
    #endregion
    
    private void Start()
    {
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
        playerButton.onClick.AddListener(delegate {
            PlayerViewPopup popup = (PlayerViewPopup) UIManager.inst.SpawnPopup("PlayerViewPopup"); 
            popup.LoadPlayerData(Player, Singleton<UserManager>.Instance.ClubData.ID, false, false, false, true, null, null); 
            // Re-fetches by ID because the view popup may have changed or removed the player. A
            // null result means the player is no longer in the squad, so training selections are
            // updated, an active training overview is told, and this popup closes.
            popup.SetOnClosedCallback(delegate
            {
                var playerData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(Player.ID);
                if (playerData == null)
                {
                    Singleton<TrainingManager>.Instance.RemoveDeletedAndUpdateSquadSelectedPlayers();

                    var trainingOverviewContent = TrainingOverviewContent.Instance;
                    if (trainingOverviewContent != null && trainingOverviewContent.gameObject.activeInHierarchy)
                    {
                        trainingOverviewContent.OnPlayerOverviewClosed(Player);
                    }
                    
                    Deactivate();
                    return;
                }
                
                // Refreshing goes through the public SetPlayerData, so the sound and the star
                // animation play again.
                SetPlayerData(playerData);
            });
        });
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
        
        PlayAnimation(star);
    }

    private void Update()
    {
    }

    public void SetPlayername(string firstName, string lastName)
    {
        playerName.text = PlayerUtils.FormatName(firstName, lastName, 12);
    }

    void OnEnable() 
    {
        ResetStarAnimation();
    }
    
    void ResetStarAnimation()
    {
        for (int i = 0; i < starAnimation.Count; i++)
        {
            starAnimation[i].gameObject.SetActive(false);
            starAnimation[i].SetTrigger("specialPlay");
        }
    }

    public void PlayAnimation(int starReach)
    {
        StartCoroutine(playAnimationSequence(starReach));
    }

    /// <summary>
    /// For starReach 3, stars 0 and 1 appear with "play" at once, and star 2 appears with
    /// "specialPlay" after 0.3 seconds; the loop then stops and leaves later stars as
    /// ResetStarAnimation left them. With starReach 0, every star is hidden, and with more stars
    /// reached than animators, no star gets "specialPlay".
    /// </summary>
    IEnumerator playAnimationSequence(int starReach)
    {
        for (int i = 0; i < starAnimation.Count; i++)
        {
            if (i < starReach - 1)
            {
                starAnimation[i].gameObject.SetActive(true);
                starAnimation[i].SetTrigger("play");
            }
            else if (i == starReach - 1)
            {
                yield return new WaitForSeconds(0.3f);
                starAnimation[i].gameObject.SetActive(true);
                starAnimation[i].SetTrigger("specialPlay");
                yield return new WaitForEndOfFrame();
                break;
            }
            else
            {
                starAnimation[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnFacebookShareButtonClicked()
    {
    }
}
