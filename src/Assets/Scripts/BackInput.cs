/*
 * Invokes the toExecute event once on each frame in which the Escape key goes down.
 */
using UnityEngine;

public class BackInput : MonoBehaviour
{
    public UnityEngine.Events.UnityEvent toExecute = new UnityEngine.Events.UnityEvent();

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            toExecute.Invoke();
        }
    }
}
