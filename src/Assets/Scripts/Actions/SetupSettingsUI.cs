/*
 * At Start, sets the settings controls from ValuesManager so they show the current values. The
 * dropdown index is the Players enum value cast to int.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetupSettingsUI : MonoBehaviour {

    public Slider delaySlider;
    public Toggle debugModeToggle;
    public Dropdown playersDropdown;

    void Start() {
        delaySlider.value = ValuesManager.instance.settings.delayBetweenActions;
        debugModeToggle.isOn = ValuesManager.instance.debugMode;
        playersDropdown.value = (int) ValuesManager.instance.player;
    }

}
