/*
 * Sets this object's tag to the serialized name at Start. If Unity rejects the tag, it logs an
 * error and a warning instead of failing.
 */
using UnityEngine;

public class ForceAssignSquadNodeTag : MonoBehaviour
{
    [SerializeField]
    string tagNameToAssign = "StraightHit"; 

    // Start is called before the first frame update
    void Start()
    {
        try
        {
            // Unity throws when the tag is not defined in the project's tag list.
            this.gameObject.tag = tagNameToAssign;
        }catch(System.Exception e)
        {
            Debug.LogError("ForceAssignSquadNodeTag: error trying to assign tag, message: " + e);
            Debug.LogWarning("ForceAssignSquadNodeTag: Error assign tag can happen if the tag has never been registered in the system before. Make sure that no one is mistyping or mess with a tag in this node or in the Unity system. Tag that causes error: " + tagNameToAssign);
        }
    }
}
