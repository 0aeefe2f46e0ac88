/*
 * Shows top and bottom shadows on a vertical ScrollRect, rechecked on start and on each scroll.
 */
using UnityEngine.UI;
using UnityEngine;

public class ShowShadowScroll : MonoBehaviour {
    [SerializeField]
    private Image upperShadow;
    [SerializeField]
    private Image lowerShadow;
    [SerializeField]
    private ScrollRect scrollRect;

    public void SetShowShadow() {
      
        // Normalized 1 is the top: at 0.5 both shadows show, at 0.95 only the lower one, at 0.05
        // only the upper one.
        if (scrollRect.verticalNormalizedPosition < 0.9f) {
            upperShadow.enabled = true;
        } else {
            upperShadow.enabled = false;
        }
        if (scrollRect.verticalNormalizedPosition > 0.1f) {
            lowerShadow.enabled = true;
        } else {
            lowerShadow.enabled = false;
        }
    }

    private void Start() {
        SetShowShadow();
        scrollRect.onValueChanged.AddListener(a => {
            SetShowShadow();
        });
    }

    private void Update() {

    }
}
