/*
 * On each Activate, starts a coroutine that waits frame by frame until the scrollbar is active and
 * then sets its value to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TermOfServicePopup : BasePopup
{
    [SerializeField]
    private Scrollbar scrollbar;

    public override void Activate()
    {
        base.Activate();
        StartCoroutine(waitScrollbarIsActive());
    }

    IEnumerator waitScrollbarIsActive()
    {
        while (!scrollbar.IsActive())
        {
            yield return null;
        }
        // For a scrollbar using Unity's default bottom-to-top direction, a value of 1 is the top
        // of the content.
        scrollbar.value = 1;
    }
}
