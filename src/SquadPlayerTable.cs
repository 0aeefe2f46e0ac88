/*
 * MonoBehaviour holding a content RectTransform, a TMP dropdown and a SquadPlayerTableNode
 * reference set in the Inspector; Start and Update are empty.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Represents a squad player table.
/// </summary>
public class SquadPlayerTable : MonoBehaviour
{
    [SerializeField] private RectTransform content;
    [SerializeField] private TMP_Dropdown dropdown;

    [Header("Instance Node")]
    [SerializeField] private SquadPlayerTableNode squadPlayerTableNode;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
