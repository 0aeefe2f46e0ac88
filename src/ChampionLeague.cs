/*
 * Page canvas whose only behavior is running the shared base initialization on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampionLeague : BaseContentCanvas
{
    private void Start()
    {
        base.Init();
    }
}
