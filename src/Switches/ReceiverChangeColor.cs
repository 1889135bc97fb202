/*
 * Sets this object's material color to _newColor on switch on, and back to the color read in Awake
 * on switch off.
 */
using UnityEngine;

public class ReceiverChangeColor : Receiver {
    public Color _newColor;
    private Color _startColor;

    protected override void Awake()
    {
        base.Awake();

        if (GetComponent<Renderer>() == null)
        {
            Debug.LogWarning("[" + GetType().ToString() + "] " + name + " : no renderer !");
            return;
        }
        // Renderer.material gives this renderer its own material instance, so the change does not
        // reach other objects sharing the material.
        _startColor = GetComponent<Renderer>().material.color;
    }

    public override void onSwitchOn()
    {
        base.onSwitchOn();
        // Without a renderer, both handlers do nothing.
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color = _newColor;
        }
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color = _startColor;
        }
    }
}
