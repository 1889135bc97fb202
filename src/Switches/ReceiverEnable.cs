/*
 * Turns Behaviours on and off with the switch: switch on enables _behavioursToEnable and disables
 * _behavioursToDisable, and switch off does the reverse.
 */
using UnityEngine;

public class ReceiverEnable : Receiver {

    public Behaviour[] _behavioursToEnable;
    public Behaviour[] _behavioursToDisable;

    public override void onSwitchOn()
    {
        base.onSwitchOn();

        for(int i = 0; i < _behavioursToEnable.Length; ++i)
        {
            _behavioursToEnable[i].enabled = true;
        }

        // The disable loop runs last, so a behaviour listed in both arrays ends up disabled on
        // switch on and enabled on switch off.
        for (int i = 0; i < _behavioursToDisable.Length; ++i)
        {
            _behavioursToDisable[i].enabled = false;
        }
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();

        for (int i = 0; i < _behavioursToEnable.Length; ++i)
        {
            _behavioursToEnable[i].enabled = false;
        }

        for (int i = 0; i < _behavioursToDisable.Length; ++i)
        {
            _behavioursToDisable[i].enabled = true;
        }
    }
}
