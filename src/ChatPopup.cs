/*
 * Adds nothing of its own; behaves as its side-menu base.
 */
using UnityEngine;

public class ChatPopup : SideMenuControllerBase
{
    protected override void Start()
    {
        base.Start();
    }
}
