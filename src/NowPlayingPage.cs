/*
 * Shows exactly one of two groups: the available group while a match is playing, and the
 * unavailable group otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class NowPlayingPage : MonoBehaviour
{
    [SerializeField]
    private RectTransform availableGroup;
    [SerializeField]
    private RectTransform unavailableGroup;

    public void SetDisplayGroup(bool isMatchPlaying)
    {
        unavailableGroup.gameObject.SetActive(!isMatchPlaying);
        availableGroup.gameObject.SetActive(isMatchPlaying);
    }
}
