using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cup panel; only runs the shared init.
/// </summary>
public class Cup : BaseContentCanvas
{
    private void Start()
    {
        base.Init();
    }
}
