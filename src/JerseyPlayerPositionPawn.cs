/*
 * A single field marker that shows a jersey pattern and a shirt number. Its visibility is driven
 * by the Animator bool isShow. The Team property is plain storage that ClubCompareCricketField
 * sets.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JerseyPlayerPositionPawn : MonoBehaviour
{
    public enum PlayerTeam
    {
        Home,
        Both,
        Away
    }

    [SerializeField]
    private SetJerseyTemplate homeJersey;
    [SerializeField]
    private TextMeshProUGUI shirtNumber;

    [SerializeField]
    private Animator animator;

    private PlayerTeam _team;
    /// <summary>
    /// isShow holds the wanted visibility while the object is inactive, so OnEnable can apply it
    /// again.
    /// </summary>
    private bool isShow = false;

    public PlayerTeam Team
    {
        get { return _team; }
        set { _team = value; }
    }

    public void SetPlayerJersey(ClubJerseyData playerJersey)
    {
        homeJersey.SetShirtPattern(playerJersey);
    }

    public void SetPlayerNumber(int number)
    {
        shirtNumber.text = number.ToString();
    }

    public void SetPlayerStatusTeam()
    {

    }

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
        // This only sets the bool, so the Animator's own transitions play the change.
        animator.SetBool("isShow", isShow);
    }

    public void HidePawn()
    {
        isShow = false;
        // The Animator is only touched while active. Otherwise the stored flag is applied when
        // OnEnable runs.
        if (gameObject.activeInHierarchy)
        {
            animator.SetBool("isShow", false);
            // Besides clearing the bool, this fires the hideNow trigger; ShowPawn fires showNow in
            // the same way.
            animator.SetTrigger("hideNow");
        }
    }

    public void ShowPawn()
    {
        isShow = true;
        if (gameObject.activeInHierarchy)
        {
            animator.SetBool("isShow", true);
            animator.SetTrigger("showNow");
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
