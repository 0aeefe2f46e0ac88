/*
 * Page canvas that runs the shared initialization on Start and, when enabled, hides the top-menu
 * subtitle and shows the info button.
 */
using UnityEngine;

public class Agency : BaseContentCanvas
{
    private void Start()
    {
        base.Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
    }

    /// <summary>
    /// This empty override replaces the base OnDisable, so the base subtitle reset does not run
    /// when this page is disabled.
    /// </summary>
    protected override void OnDisable()
    {

    }
}
