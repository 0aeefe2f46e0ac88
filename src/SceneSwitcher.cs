/*
 * Announces a scene change through EventSink, so listeners run before the named scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DalvaVo.Helpers;

public class SceneSwitcher : MonoBehaviour {


    void Awake()
    {
    }

    public void SwitchScene(string newScene)
    {
        EventSink.InvokeSwitchScene(this, new SwitchSceneEventArgs(newScene));
        SceneManager.LoadScene(newScene);
    }
}
