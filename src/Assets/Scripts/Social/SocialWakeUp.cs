/*
 * Reading GooglePlayManager.instance at Start creates that manager if none exists; launch itself
 * does nothing.
 */
using UnityEngine;

public class SocialWakeUp : MonoBehaviour {

    private void Start()
    {
        GooglePlayManager.instance.launch();
    }
}
