/*
 * Relays an animation's finish signal to whatever callback is attached.
 */
using UnityEngine;

public class AnimationFunction : MonoBehaviour
{
    public System.Action OnFinished;

    public void Finished()
    {
        if (OnFinished != null)
            OnFinished();
    }
}
