/*
 * Shows one day's card in the daily reward strip. It stores the reward name and amount and renders
 * the amount text. It switches between an active look and a grayscale look by swapping the outline
 * color and the icon materials. It also fires animator triggers and tweens the outline color when
 * highlighted. The animator is fetched in OnEnable, so the animation methods work only after the
 * node has been enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyRewardNode : MonoBehaviour
{
    [SerializeField] private Image rewardIcon;
    [SerializeField] private Image rewardReflect;
    [SerializeField] private Outline outline;
    [SerializeField] private TextMeshProUGUI dateText;
    [SerializeField] private TextMeshProUGUI rewardAmountText;
    [SerializeField] private GameObject container;
    [SerializeField] private Material grayScaleMat;

    [SerializeField] private Color activeColor;
    [SerializeField] private Color inactiveColor;

    private string rewardName;
    private double rewardAmount;
    private Animator animator;

    private void OnEnable()
    {
        animator = GetComponent<Animator>();
    }

    public void SetNodeData(DailyReward reward)
    {
        rewardAmount = reward.Amount;
        rewardName = reward.Reward;
        // Cash is cast to decimal and formatted with FormatNumberToMillions; other rewards use the
        // double's ToString, so 5 shows as "5".
        rewardAmountText.text = rewardName != "Cash" ? rewardAmount.ToString() : ((decimal)rewardAmount).FormatNumberToMillions();
    }

    /// <summary>
    /// Copies only what is displayed (text and sprites) from another node; rewardName and
    /// rewardAmount are not copied.
    /// </summary>
    public void SetCardInfo(DailyRewardNode sourceNode)
    {
        rewardAmountText.text = sourceNode.rewardAmountText.text;
        rewardIcon.sprite = sourceNode.rewardIcon.sprite;
        rewardReflect.sprite = sourceNode.rewardReflect.sprite;
    }

    public void SetGrayScale()
    {
        outline.effectColor = inactiveColor;
        rewardIcon.material = grayScaleMat;
        rewardReflect.material = grayScaleMat;
    }

    public void SetColor()
    {
        outline.effectColor = activeColor;
        // A null material makes the Image fall back to its default UI material, which removes the
        // grayscale.
        rewardIcon.material = null;
        rewardReflect.material = null;
    }

    public void SetDateText(string text)
    {
        dateText.text = text;
    }

    public void PlayFadeIn()
    {
        animator.SetTrigger("show");
    }

    public void PlayFadeOut()
    {
        animator.SetTrigger("hide");
    }

    public int PlayHightlight()
    {
        animator.SetTrigger("highlight");

        // iTween calls UpdateColor by name on this GameObject, so that method must keep its name.
        // The outline goes from the inactive to the active color over 0.5 s.
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", inactiveColor,
                "to", activeColor,
                "time", 0.5f,
                "easeType", iTween.EaseType.easeInSine,
                "onUpdate", "UpdateColor"
            ));

        // Returns the number of clips in layer 0's current animator state; the popup waits that
        // many seconds.
        return animator.GetCurrentAnimatorClipInfo(0).Length;
    }

    private void UpdateColor(Color newColor)
    {
        outline.effectColor = newColor;
    }
}
