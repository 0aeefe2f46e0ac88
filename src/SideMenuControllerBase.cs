using UnityEngine;

/// <summary>
/// A panel that slides in from the side as a popup. It starts closed unless it was opened through
/// UIManager before its first frame.
/// </summary>
public class SideMenuControllerBase : BasePopup
{
    protected virtual void Start()
    {
        if (!popupActive)
        {
            gameObject.SetActive(false);
        }
    }
}
