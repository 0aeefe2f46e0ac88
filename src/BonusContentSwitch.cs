/*
 * Switches between two child panels, content1 and content2, and can fire a "Flip" animator trigger
 * with the swap. After OnEnable or ResetContent, content1 is shown and content2 hidden.
 */
using UnityEngine;

public class BonusContentSwitch : MonoBehaviour {
    public RectTransform animCtrler;
    public bool flipped;
    public RectTransform content1;
    public RectTransform content2;
    [SerializeField]
    private Animator animator;

    public void playFlippedAnimation() {
        if (animator.isActiveAndEnabled) {
            animator.SetTrigger("Flip");
        }
    }

    /// <summary>
    /// Flips each panel's own state. The two stay opposite only if they were opposite before. No
    /// animation is played.
    /// </summary>
    public void switchContent() {
        content1.gameObject.SetActive(!content1.gameObject.activeSelf);
        content2.gameObject.SetActive(!content2.gameObject.activeSelf);
    }

    public void switchContent(bool isEnable) {
        // Does nothing while this object is itself inactive. content1 takes isEnable and content2
        // takes the opposite, with the flip trigger fired between the two.
        if (gameObject.activeSelf) {
            content1.gameObject.SetActive(isEnable);
            playFlippedAnimation();
            content2.gameObject.SetActive(!isEnable);
        }
    }

    public void ResetContent() {
        content1.gameObject.SetActive(true);
        content2.gameObject.SetActive(false);
    }

    public void OnEnable() {
        content1.gameObject.SetActive(true);
        content2.gameObject.SetActive(false);
    }

    private void OnDisable() {
    }
}
