/*
 * Setters for UI controls that write debug mode, the delay between actions and the current player
 * into ValuesManager.
 */
using UnityEngine;

public class SetValuesManager : MonoBehaviour {

    public void setDebugMode(bool value) {
        ValuesManager.instance.debugMode = value;
    }

    public void setDelay(float value) {
        ValuesManager.instance.settings.delayBetweenActions = value;
    }

    /// <summary>
    /// The index is cast straight to Players: 0 is Player01 and 1 is Player02.
    /// </summary>
    public void setPlayer(int value) {
        ValuesManager.instance.changePlayer(value);
    }
}
