/*
 * Fades to black, and in the fade callback destroys this object, forces a garbage collection,
 * unpauses Delayer and re-enables the object named "UI_cam" found in Awake.
 */
using UnityEngine;

public class DestroyKinematic : MonoBehaviour {

    private GameObject _cam;

    void Awake() {
        _cam = GameObject.Find("UI_cam");
    }

    public void execute() {
        PlaneFader.instance.fadeInOut(1f, Color.black, destroy, true);
    }

    public void destroy() {
        Destroy(gameObject);
        System.GC.Collect();
        Delayer.instance.pause(false);
        _cam.SetActive(true);
    }

}
