/*
 * Gives a component type one shared instance. Instance finds or creates it on demand, and Awake
 * registers the first instance, optionally keeps it across scene loads, and destroys later
 * duplicates.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
    where T : Component
{
    private static T instance;
    public bool dontDestroyOnLoad = true;

    public static T Instance
    {
        get {
            if (instance == null)
            {
                // An active instance already in the scene is used first, and a new GameObject
                // named after the type is created only if none is found.
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = typeof (T).Name;
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this as T;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
