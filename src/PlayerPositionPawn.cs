/*
 * Draws one field position marker that shows which team occupies it, using a home image and an
 * away image tinted by SetPlayerColor. SetPlayerStatusTeam enables the images per Team and sets
 * the home fill to 1, 0.5 or 0, so Both shows half home color over the away color. Setting Team
 * does not redraw, so SetPlayerStatusTeam must follow it. The show or hide state is kept in isShow
 * and sent to the animator. OnEnable replays that stored state, so ShowPawn or HidePawn called
 * while the object is inactive takes effect once it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPositionPawn : MonoBehaviour
{
    [SerializeField] private Image awayImage;
    [SerializeField] private Image homeImage;
    [SerializeField] private Animator animator;

    public enum PlayerTeam
    {
        Home = 0,
        Both,
        Away
    }

    private PlayerTeam _team;
    public PlayerTeam Team
    {
        get { return _team; }
        set { _team = value; }
    }

    public void SetPlayerColor(Color homeTeamColor, Color awayTeamColor)
    {
        awayImage.color = awayTeamColor;
        homeImage.color = homeTeamColor;
    }

    public void SetPlayerStatusTeam()
    {
        switch (_team)
        {
            case PlayerTeam.Home:
                awayImage.enabled = false;
                homeImage.enabled = true;
                homeImage.fillAmount = 1;
                break;

            case PlayerTeam.Both:
                awayImage.enabled = true;
                homeImage.enabled = true;
                homeImage.fillAmount = 0.5f;
                break;

            case PlayerTeam.Away:
                awayImage.enabled = true;
                homeImage.enabled = false;
                homeImage.fillAmount = 0;
                break;
        }
    }

    bool isShow;
    public void ShowAnimation()
    {
        isShow = true;
        UpdateAnimation();
    }

    public void HideAnimation()
    {
        isShow = false;
        UpdateAnimation();
    }

    void UpdateAnimation()
    {
        animator.SetBool("isShow", isShow);
    }

    /// <summary>
    /// The hideNow trigger is fired only while active in the hierarchy; when inactive, only isShow
    /// is recorded and OnEnable applies it later.
    /// </summary>
    public void HidePawn()
    {
        isShow = false;
        if (gameObject.activeInHierarchy)
        {
            this.animator.SetBool("isShow", false);
            this.animator.SetTrigger("hideNow");
        }
    }

    public void ShowPawn()
    {
        isShow = true;
        if (gameObject.activeInHierarchy)
        {
            this.animator.SetBool("isShow", true);
            this.animator.SetTrigger("showNow");
        }
    }

    private void OnEnable()
    {
        if (isShow)
        {
            ShowPawn();
        }
        else
        {
            HidePawn();
        }
    }
}
