/*
 * Sizes a popup's container to fit a table: the wanted height is a fixed part plus the table
 * height, with the table counted as at least a minimum height. The result is capped so the
 * container leaves padding above and below inside popupContent. UpdateLayout runs at Awake,
 * OnEnable and Start, and every frame while isUpdateEditor is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutNodeListPopup : MonoBehaviour
{
    [SerializeField] RectTransform popupContent;
    [SerializeField] RectTransform container;
    [SerializeField] RectTransform tableContent;

    [Tooltip("RealtimeUpdate Only in Editor")]
    [Header("Show in Editor")]
    [SerializeField] bool isUpdateEditor;

    [Header("For Checking")]
    [SerializeField] float height;

    [Header("Setting OptionContent")]
    [SerializeField] float fix_content_height = 760f;
    [SerializeField] float min_tableContent_height = 95f;
    [SerializeField] float padding = 10f;

    #region Mono
    void Start()
    {
        UpdateLayout();
    }

    void OnEnable()
    { 
        UpdateLayout();
    }

    void Awake()
    {
        UpdateLayout();
    }

    void Update()
    {
        if (isUpdateEditor)
        {
            UpdateLayout();
        }
    }
    #endregion

    public void UpdateLayout()
    {
        if (tableContent.rect.height > min_tableContent_height)
        {
            height = fix_content_height + tableContent.rect.height;
        }
        else
        {
            height = fix_content_height + min_tableContent_height;
        }

        // Example: table 200 and fixed 760 give 960. A popupContent of 1200 exceeds 960 + 20, so
        // the container gets 960; a popupContent of 900 gives 880.
        if(popupContent.rect.height > height+(padding*2))
        {
            SetContainer(height);
        }
        else
        {
            SetContainer(popupContent.rect.height-(padding*2));
        }
    }

    /// <summary>
    /// The parameter shadows the height field. Only sizeDelta.y changes, and x is read back so the
    /// width stays as it is.
    /// </summary>
    void SetContainer(float height)
    {
        container.sizeDelta = new Vector2(container.sizeDelta.x, height);
    }
}
