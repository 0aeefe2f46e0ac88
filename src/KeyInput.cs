using UnityEngine;

public class KeyInput : MonoBehaviour
{
    private GameObject[] goArray;

    public string QuitKey = "escape";

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Input.GetKeyDown expects Unity's lower-case key names, so lowering lets an Inspector
        // value like "Escape" still match.
        if(Input.GetKeyDown(QuitKey.ToLower()))
        {
            Application.Quit();
        }
    }
}
