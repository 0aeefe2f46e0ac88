/*
 * Opens the "DebugPopup" through UIManager when the button is clicked, then deactivates its own
 * object in Start, so the button begins hidden.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DebugButton : MonoBehaviour
{
    [SerializeField] Button btn;

    void Awake()
    {
        if (!btn)
            btn = GetComponent<Button>();
        btn.onClick.AddListener (delegate {
            UIManager.inst.SpawnPopup("DebugPopup");
        }
        );
    }

    void Start()
    {
        gameObject.SetActive(false);
    }


}
