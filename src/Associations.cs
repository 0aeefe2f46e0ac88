/*
 * Page canvas whose only behavior is running the shared base initialization on Start.
 */
using UnityEngine;

public class Associations : BaseContentCanvas
{
    private void Start()
    {
        base.Init();
    }
}
