/*
 * Sets the server base address that ValuesManager uses. Start applies serverURL, and
 * onValueChanged maps a selector index to one of the three inspector addresses.
 */
using UnityEngine;

public class ChangeServerAction : MonoBehaviour {

    public string serverURL = "http://test-server.example/";
    public string boxURL = "http://203.0.113.28:80/";
    public string localURL = "http://192.168.1.12:80/";

    void Start() {
        ValuesManager.instance.serverURL = serverURL;
    }

    public void onValueChanged(int value) {

        string newServerURL;

        // Index 0 picks serverURL and 1 picks boxURL; any other value, negatives included, falls
        // back to localURL.
        switch(value) {
            case 0:
                newServerURL = serverURL;
                break;
            case 1:
                newServerURL = boxURL;
                break;
            default:
                newServerURL = localURL;
                break;
        }

        ValuesManager.instance.serverURL = newServerURL;
    }

}
