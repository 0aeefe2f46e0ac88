/*
 * A component whose Start and Update methods are both empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SquadTacticPage : MonoBehaviour {
    void Start() { }

    void Update() {
        
    }
}
