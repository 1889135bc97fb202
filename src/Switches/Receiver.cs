/*
 * Base for components that react to a Switch: subclasses override onSwitchOn and onSwitchOff,
 * which run when the assigned Switch raises SwitchOn or SwitchOff. When _subscribeOnAwake is true,
 * handlers are added once in Awake and stay attached while the component is disabled, until
 * OnDestroy. When it is false, handlers are added in OnEnable and removed in OnDisable, so a
 * disabled receiver ignores the switch. Every step does nothing when _switch is null.
 */
using UnityEngine;

public class Receiver : MonoBehaviour {
    public Switch _switch;
    /// <summary>
    /// Not serialized, so it stays false unless a subclass sets it before base.Awake runs.
    /// </summary>
    protected bool _subscribeOnAwake;

	protected virtual void Awake () {
        if (!_subscribeOnAwake)
        {
            return;
        }

        if (_switch == null)
        {
            return;
        }
 
        _switch.SwitchOn += onSwitchOn;
        _switch.SwitchOff += onSwitchOff;
    }

    protected virtual void Start()
    {

    }

    /// <summary>
    /// Each call adds the handlers again, and a C# event invokes a handler once per addition, so
    /// calls should be paired with unsubscribe.
    /// </summary>
    public void subscribe()
    {
        if (_switch == null)
        {
            return;
        }

        _switch.SwitchOn += onSwitchOn;
        _switch.SwitchOff += onSwitchOff;
    }

    public void unsubscribe()
    {
        if (_switch == null)
        {
            return;
        }

        _switch.SwitchOn -= onSwitchOn;
        _switch.SwitchOff -= onSwitchOff;
    }

    protected virtual void OnEnable()
    {
        if (_subscribeOnAwake)
        {
            return;
        }

        if (_switch == null)
        {
            return;
        }

        _switch.SwitchOn += onSwitchOn;
        _switch.SwitchOff += onSwitchOff;
    }

    protected virtual void OnDisable()
    {
        if (_subscribeOnAwake)
        {
            return;
        }

        if (_switch == null)
        {
            return;
        }

        _switch.SwitchOn -= onSwitchOn;
        _switch.SwitchOff -= onSwitchOff;
    }

    /// <summary>
    /// Removing handlers that are not attached has no effect, so this is harmless after OnDisable
    /// has already removed them.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_switch == null)
        {
            return;
        }

        _switch.SwitchOn -= onSwitchOn;
        _switch.SwitchOff -= onSwitchOff;
    }

    protected virtual void Update()
    {

    }

    public virtual void onSwitchOn()
    {

    }

    public virtual void onSwitchOff()
    {

    }
}
