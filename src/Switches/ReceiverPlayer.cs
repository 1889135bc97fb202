/*
 * Forwards each switch change to every receiver in _receivers, in array order, by calling their
 * handlers directly, regardless of their own switch or enabled state.
 */
using UnityEngine;

public class ReceiverPlayer : Receiver {
    public Receiver[] _receivers;

    public override void onSwitchOn()
    {
        base.onSwitchOn();
        for (int i = 0; i < _receivers.Length; ++i)
        {
            _receivers[i].onSwitchOn();
        }
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();
        for (int i = 0; i < _receivers.Length; ++i)
        {
            _receivers[i].onSwitchOff();
        }
    }
}
