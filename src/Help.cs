using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Help page; it only needs the base canvas setup.
/// </summary>
public class Help : BaseContentCanvas
{
    // Use this for initialization
    void Start()
    {
        Init();
    }
}
