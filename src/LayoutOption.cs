/*
 * Writes heights into a container and a button group through sizeDelta, keeping their widths.
 * UpdateLayout is called at Awake, OnEnable and Start, and every frame while isUpdateEditor is
 * set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutOption : MonoBehaviour
{
    [SerializeField] RectTransform optionContent;
    [SerializeField] RectTransform container;
    [SerializeField] RectTransform buttonGroup;

    [Tooltip("RealtimeUpdate Only in Editor")]
    [Header("Show in Editor")]
    [SerializeField] bool isUpdateEditor;

    [Header("Setting OptionContent")]
    [SerializeField] float min_height = 840;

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

       
    }

    /// <summary>
    /// Only sizeDelta.y is replaced; x is read back so the horizontal size is kept.
    /// </summary>
    void SetContainer(float height)
    {
        container.sizeDelta = new Vector2(container.sizeDelta.x, height);
    }

    /// <summary>
    /// Same pattern as SetContainer, applied to buttonGroup.
    /// </summary>
    void SetButtonGroup(float height)
    {
        buttonGroup.sizeDelta = new Vector2(buttonGroup.sizeDelta.x, height);
    }
}
