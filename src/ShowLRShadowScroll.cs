/*
 * Shows left and right edge shadows on a horizontal ScrollRect to hint at hidden content,
 * recomputing them on start and on every scroll.
 */
using UnityEngine.UI;
using UnityEngine;

public class ShowLRShadowScroll : MonoBehaviour {
    [SerializeField]
    private Image leftShadow;
    [SerializeField]
    private Image rightShadow;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform viewContent;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private float viewWitdh;
    [SerializeField]
    private bool isOverflow = true;

    public void SetShowShadow() {
        if (viewContent == null) {
            viewContent = scrollRect.GetComponent<RectTransform>();
        }

        viewWitdh = viewContent.rect.width;
        // Content no wider than the view cannot scroll, so both shadows are hidden.
        isOverflow = viewContent.rect.width < content.rect.width;
        if (!isOverflow) {
            leftShadow.gameObject.SetActive(false);
            rightShadow.gameObject.SetActive(false);
        } else if (scrollRect.horizontalNormalizedPosition < 0 || content.anchoredPosition.x >= 0) {
            // At or past the left end, only the right shadow shows.
            leftShadow.gameObject.SetActive(false);
            rightShadow.gameObject.SetActive(true);
        } else if (scrollRect.horizontalNormalizedPosition >= 1 || content.anchoredPosition.x <= viewWitdh - content.rect.width) {
            leftShadow.gameObject.SetActive(true);
            rightShadow.gameObject.SetActive(false);
        } else {
            leftShadow.gameObject.SetActive(true);
            rightShadow.gameObject.SetActive(true);
        }
    }

    private void Start() {
        viewContent = scrollRect.GetComponent<RectTransform>();
        SetShowShadow();
        scrollRect.onValueChanged.AddListener(a => { SetShowShadow(); });
    }

    private void Update() {
    }
}
