/*
 * Shows or hides this object's Renderer, UI Text and UI Image together: visible on switch on,
 * hidden on switch off, with the starting state taken from _startVisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiverShowHide : Receiver {
    private Text _text;
    private Image _image;

    public bool _startVisible = true;

    protected override void Awake()
    {
        base.Awake();
        // Text and Image are cached once here, while the Renderer is looked up on every call; any
        // missing component is skipped.
        _text = GetComponent<Text>();
        _image = GetComponent<Image>();
        if (_startVisible)
        {
            makeVisible(true);
        }
        else
        {
            makeVisible(false);
        }
    }

    public override void onSwitchOn()
    {
        base.onSwitchOn();
        makeVisible(true);
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();
        makeVisible(false);
    }

    private void makeVisible(bool value)
    {
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = value;
        }
        if (_text != null)
        {
            _text.enabled = value;
        }
        if (_image != null)
        {
            _image.enabled = value;
        }
    }
}
