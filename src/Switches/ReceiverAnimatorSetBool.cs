/*
 * Sets the Animator bool parameter _name when the switch changes: on writes !_inverse and off
 * writes _inverse, so with _inverse set, switching on writes false.
 */
using UnityEngine;

public class ReceiverAnimatorSetBool : Receiver {
    public string _name;
    public bool _inverse;

    private Animator _animator;

    /// <summary>
    /// Without an Animator, only a log line is written and both handlers then do nothing.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponent<Animator>();
        if (_animator == null)
        {
            Debug.Log("[" + GetType() + "] " + name + " : no animator component in this object !");
            return;
        }
    }

    public override void onSwitchOn()
    {
        base.onSwitchOn();

        if (_animator == null)
        {
            return;
        }

        _animator.SetBool(_name, !_inverse);
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();

        if (_animator == null)
        {
            return;
        }

        _animator.SetBool(_name, _inverse);
    }
}
