/*
 * Raises SwitchOn or SwitchOff when switchOn or switchOff is called; with no subscribers, nothing
 * happens.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
    public event System.Action SwitchOn;
    public event System.Action SwitchOff;

    public void switchOn()
    {
        if (SwitchOn != null)
        {
            SwitchOn();
        }
    }

    public void switchOff()
    {
        if (SwitchOff != null)
        {
            SwitchOff();
        }
    }
}
