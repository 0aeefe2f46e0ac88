/*
 * Holds one numbered reward spot on the cup track. It stores the reward amounts and shows
 * whichever of four CupRewardState children matches its TYPE. SetNodeAtStart hides all four, shows
 * the matching one and resets the claimed flag. PlayClaimed reveals the normal or big reward and
 * starts its claim.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CupRewardNode : MonoBehaviour
{

    /// <summary>
    /// Values are 0, 1, 2 and 4.
    /// </summary>
    public enum TYPE { REWARD_NOTHING = 0, REWARD_NORMAL, REWARD_BIG, NODE_PASS = 4 };

    [SerializeField] private TYPE typeOfReward = TYPE.REWARD_NOTHING;
    [SerializeField] private bool isClaimed;
    [SerializeField] public Button button;
    [SerializeField] private CupRewardState noReward;
    [SerializeField] private CupRewardState rewardNormal;
    [SerializeField] private CupRewardState rewardBig;
    [SerializeField] private CupRewardState passNode;

    [SerializeField] private TextMeshProUGUI numNothingText;
    [SerializeField] private TextMeshProUGUI numNormalText;
    [SerializeField] private TextMeshProUGUI numBigText;
    [SerializeField] private TextMeshProUGUI numPassNodeText;

    /// <summary>
    /// Amounts filled in by SetReward; the node only stores them.
    /// </summary>
    public int token;
    public decimal money;
    public int health;
    public int morale;
    public int rest;

    [SerializeField] private RectTransform rect;
    [SerializeField] private bool isActive = true;

    public TYPE RewardType
    {
        get { return typeOfReward; }
    }

    void Start()
    {
        // Replaces any serialized reference with this object's own RectTransform.
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {

    }

    public RectTransform GetRect()
    {
        return rect;
    }

    public void FinishClaimed()
    {
        isClaimed = true;
    }

    public void PlayClaimed()
    {
        switch (typeOfReward)
        {
            case TYPE.REWARD_NOTHING:
                break;
            case TYPE.REWARD_NORMAL:
                rewardNormal.gameObject.SetActive(true);
                rewardNormal.PlayClaimed();
                break;
            case TYPE.REWARD_BIG:
                rewardBig.gameObject.SetActive(true);
                rewardBig.PlayClaimed();
                break;

            case TYPE.NODE_PASS:
                break;


        }
    }

    /// <summary>
    /// The same number goes on all four labels, so it shows whichever child is active.
    /// </summary>
    public void SetNum(int num)
    {
        numNothingText.text = "" + num;
        numNormalText.text = "" + num;
        numBigText.text = "" + num;
        numPassNodeText.text = "" + num;
    }

    public void SetReward(int token, decimal money, int health,int morale,int rest)
    {

        this.token = token;
        this.money = money;
        this.health = health;
        this.morale = morale;
        this.rest = rest;
    }

    public void SetNodeAtStart(TYPE type)
    {
        this.typeOfReward = type;

        noReward.gameObject.SetActive(false);
        rewardNormal.gameObject.SetActive(false);
        rewardBig.gameObject.SetActive(false);
        passNode.gameObject.SetActive(false);
        // When isActive is false, all four children stay hidden and isClaimed is left as it was,
        // though the type is still recorded.
        if (isActive)
        {
            

            switch (typeOfReward)
            {
                case TYPE.REWARD_NOTHING:
                    noReward.gameObject.SetActive(true);
                    break;
                case TYPE.REWARD_NORMAL:
                    rewardNormal.gameObject.SetActive(true);
                    rewardNormal.ResetReward();
                    break;
                case TYPE.REWARD_BIG:
                    rewardBig.gameObject.SetActive(true);
                    rewardBig.ResetReward();
                    break;
                case TYPE.NODE_PASS:
                    passNode.gameObject.SetActive(true);
                    break;

            }
            isClaimed = false;
        }

    }
}
