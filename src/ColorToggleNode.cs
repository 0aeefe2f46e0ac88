/*
 * Color swatch for a picker. It paints its image, reports the color as a hex string, and shows a
 * check mark or a disabled mark alongside its Toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ColorToggleNode : MonoBehaviour
{
    [SerializeField] private RectTransform CheckMark, NoMark;
    [SerializeField] private Image NodeColor;
    [SerializeField] public Toggle NodeToggle;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    public void SetNodeColor(Color color)
    {
        NodeColor.color = color;
    }

    public string GeNodeColor()
    {
        // The result is lowercase hex without alpha; for example, pure red gives "#ff0000".
        return "#" + ColorUtility.ToHtmlStringRGB(NodeColor.color).ToLower();
    }

    public void ResetNodeColor()
    {
        // The swatch is re-enabled before the check mark is hidden and the toggle is turned off.
        EnableColor();
        CheckMark.gameObject.SetActive(false);
        NodeToggle.isOn = false;
    }

    public void SelectColor()
    {
        NodeToggle.enabled = true;
        // The check mark mirrors the toggle's current state, so this should run after isOn
        // changes.
        CheckMark.gameObject.SetActive(NodeToggle.isOn);
    }

    public void DisableColor()
    {
        NodeToggle.enabled = false;
        NoMark.gameObject.SetActive(true);
    }

    public void EnableColor()
    {
        NodeToggle.enabled = true;
        NoMark.gameObject.SetActive(false);
    }
}
