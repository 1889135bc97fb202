/*
 * Invokes a UnityEvent after delay seconds, either on request or at Start when playAtStart is set.
 * A negative delay is clamped to zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class ExecuteEvent : MonoBehaviour {

    public bool playAtStart;
    public float delay;

    public UnityEvent toExecute = new UnityEvent();

    void Awake() {
        if(delay < 0)
            delay = 0;
    }

    void Start() {
        if(playAtStart)
            play();
    }

    /// <summary>
    /// The pending coroutine is stopped first, so repeated calls restart the timer and only the
    /// last one fires the event.
    /// </summary>
    public void play() {
        StopCoroutine("coroutine");
        StartCoroutine("coroutine");
    }

    private IEnumerator coroutine() {
        yield return new WaitForSeconds(delay);

        toExecute.Invoke();
    }

}
