/*
 * Invokes OnTrigger repeatedly while the component is enabled, waiting a random time between
 * MinInterval and MaxInterval before each call. With AutoStart the loop starts on enable and
 * restarts whenever the object is re-enabled; disabling stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class OnceInAWhile : MonoBehaviour
{
    public float MinInterval;
    public float MaxInterval;
    public bool AutoStart;
    public UnityAction OnTrigger;
    private bool autoStarted;

    public void Trigger()
    {
        // Each call starts another independent loop, so two calls fire roughly twice as often.
        StartCoroutine(TriggerRoutine());
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    private void Start()
    {
        // With AutoStart, OnEnable already ran before Start and began the routine.
        if (AutoStart && !autoStarted) Trigger();
    }

    private void OnEnable()
    {
        if (AutoStart) { Trigger(); autoStarted = true; }
    }

    private void OnDisable()
    {
        Stop();
    }

    private IEnumerator TriggerRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(MinInterval, MaxInterval));
            OnTrigger.Invoke();
        }
    }
}
