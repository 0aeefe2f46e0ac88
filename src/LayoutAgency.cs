/*
 * Sizes one RectTransform, promotingGroup, and pins it to the top-right corner of its parent, with
 * a height taken from tableContainer and capped at min_promotingGroup_height. UpdateLayout runs on
 * Awake, OnEnable and Start. After that it runs each frame only while isUpdateEditor is set, and
 * ExecuteInEditMode makes these callbacks fire in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutAgency : MonoBehaviour {

    [SerializeField]
     RectTransform agencyContent;
    [SerializeField]
    RectTransform tableContainer;
    [SerializeField]
    RectTransform lineUpGroup;
    [SerializeField]
    RectTransform promotingGroup;



    [Header("Show in Editor")]
    [Tooltip("RealtimeUpdate Only in Editor")]
    [SerializeField]
     bool isUpdateEditor = false;

    [Header("Setting AgencyContent")]

    [SerializeField]
    float min_promotingGroup_height = 869f;


	// Use this for initialization
	void Start () {
        UpdateLayout();
    }

    void OnEnable()
    {
        UpdateLayout();
    }

    private void Awake()
    {
        UpdateLayout();
    }

    // Update is called once per frame
    void Update () {
		if(isUpdateEditor)
        {
            UpdateLayout();
        }

    }

    public void UpdateLayout()
    {
        // Passes the smaller of the table height and the cap: a 700-unit table gives
        // SetPromotingGroup(700), and a 1000-unit table gives 869.
        if (min_promotingGroup_height > tableContainer.rect.height)
        {
            SetPromotingGroup(tableContainer.rect.height);
        }
        else
        {
            SetPromotingGroup(min_promotingGroup_height);
        }
    }

    void SetPromotingGroup(float height)
    {
        // With the pivot and anchors at top-right, the group's right edge sits on the parent's
        // right edge and its top 4 units down. Its height is 2 less than the value passed, so 700
        // becomes 698, and its width is kept.
        promotingGroup.pivot = new Vector2(1, 1);
        promotingGroup.anchorMin = new Vector2(1, 1);
        promotingGroup.anchorMax = new Vector2(1, 1);
        promotingGroup.anchoredPosition = new Vector2(0, -4);
        promotingGroup.sizeDelta = new Vector2(promotingGroup.sizeDelta.x , height - 2);
    }
}
