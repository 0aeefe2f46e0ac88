/*
 * Content canvas that initializes on Start and shows the top menu's info button whenever it is
 * enabled.
 */
using UnityEngine;

public class Manager : BaseContentCanvas
{
    private void Start()
    {
        Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        TopMenu.Instance.SetInfoButton(true);
    }
}
