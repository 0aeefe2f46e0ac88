/*
 * Holds the visual for one reward type under a CupRewardNode; it tracks a claimed flag that
 * ResetReward clears and FinishClaimed sets.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CupRewardState : MonoBehaviour
{

    [SerializeField] private CupRewardNode.TYPE typeOfReward = CupRewardNode.TYPE.REWARD_NOTHING;
    [SerializeField] private bool isClaimed;
    [SerializeField] private Animator anim;

    public void PlayClaimed()
    {
    }

    public void FinishClaimed()
    {
        isClaimed = true;
    }

    public void ResetReward()
    {
        isClaimed = false;
    }
}
