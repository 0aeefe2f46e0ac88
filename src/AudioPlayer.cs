/*
 * Passes a sound name to the SoundManager singleton's Play or to one of its three delayed play
 * methods, with one wrapper method per call.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour {

    public void Play(string name)
    {
        SoundManager.Instance.Play(name);
    }

    public void PlayDelayed1s(string name)
    {
        SoundManager.Instance.DelayPlay1Second(name);
    }

    public void PlayDelayed2s(string name)
    {
        SoundManager.Instance.DelayPlay2Second(name);
    }

    public void PlayDelayed3s(string name)
    {
        SoundManager.Instance.DelayPlay3Second(name);
    }
}
