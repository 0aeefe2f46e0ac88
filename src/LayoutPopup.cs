/*
 * Fits a container inside popupContent, leaving padding at top and bottom but never letting it
 * grow past max_height. The layout is recomputed at Awake, OnEnable and Start, and every frame
 * while isUpdateEditor is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutPopup : MonoBehaviour
{
    [SerializeField] RectTransform popupContent;
    [SerializeField] RectTransform container;

    [Tooltip("RealtimeUpdate Only in Editor")]
    [Header("Show in Editor")]
    [SerializeField] bool isUpdateEditor;

    [Header("Setting OptionContent")]
    [SerializeField] float max_height = 840;
    [SerializeField] float padding = 10;
  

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
        // Example with padding 10: a popup 700 tall gives 680, and one 1000 tall gives 840. At
        // exactly 860 the else branch gives 840, the same as 860 - 20, so the two branches meet.
        if(popupContent.rect.height < max_height + (padding*2))
        {
            SetContainer(popupContent.rect.height - (padding * 2));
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
