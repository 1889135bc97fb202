/*
 * Moves this object under _parent on switch on, and back under the parent it had at Start on
 * switch off.
 */
using UnityEngine;

public class ReceiverParent : Receiver {
    public Transform _parent;
    private Transform _originParent;

    protected override void Start()
    {
        base.Start();
        _originParent = transform.parent;
    }

    public override void onSwitchOn()
    {
        base.onSwitchOn();
        // Assigning transform.parent keeps the world position; a null _parent moves the object to
        // the scene root.
        transform.parent = _parent;
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();
        transform.parent = _originParent;
    }
}
