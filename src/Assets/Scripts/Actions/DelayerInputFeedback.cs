/*
 * Shows this object and TextUpdater's waiting feedback while Delayer reports it is waiting, and
 * hides both otherwise. The object starts hidden.
 */
using UnityEngine;

public class DelayerInputFeedback : MonoBehaviour {

    void Start() {
        Delayer.instance.waiting += onWaiting;
        gameObject.SetActive(false);
    }

    public void onWaiting(bool value) {
        gameObject.SetActive(value);
        TextUpdater.instance.activateWaitingFeedback(value);
    }

}
