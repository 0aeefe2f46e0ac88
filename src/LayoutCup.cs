/*
 * Sets container's height to cupContent's height plus offset_height, capped at max_height, and
 * keeps container's width. It runs on OnEnable and Start, and each frame only while isUpdateEditor
 * is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutCup : MonoBehaviour {

    [SerializeField]
    RectTransform cupContent;
    [SerializeField]
    RectTransform container;

    [Header("Show in Editor")]
    [Tooltip("RealtimeUpdate Only in Editor")]
    [SerializeField]
    bool isUpdateEditor = false;

    [Header("Setting CupContent")]
    [SerializeField]
    float max_height = 840f;

    [SerializeField]
    float offset_height = 2f;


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
        // Content of 500 gives 502, and 839 gives 841, so the result can exceed max_height by up
        // to offset_height; content of 840 or more gives exactly 840.
        if (cupContent.rect.height < max_height)
        {
            SetContainer(cupContent.rect.height + offset_height);
        }
        else
        {
            SetContainer(max_height);
           
        }
    }

    void SetContainer(float height)
    {
        container.sizeDelta = new Vector2(container.sizeDelta.x, height);
    }

}
