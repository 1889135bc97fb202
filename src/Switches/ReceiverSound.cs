/*
 * Plays or stops an AudioSource when the switch changes. By default, switch on plays (after _delay
 * seconds when that is not zero) and switch off stops. _stopOnSwitchOn swaps this, so switch on
 * stops and switch off plays.
 */
using UnityEngine;

public class ReceiverSound : Receiver {
    public AudioClip _clip;
    public AudioSource _source;
    public bool _stopOnSwitchOn = false;
    public float _delay = 0.0f;

    protected override void Awake()
    {
        base.Awake();
        // Uses the assigned source, else one already on this object, else adds one; _clip is given
        // only to an added source, so an existing source keeps its own clip.
        if (_source == null)
        {
            _source = GetComponent<AudioSource>();
        }

        if (_source == null)
        {
            _source = gameObject.AddComponent<AudioSource>();
            _source.clip = _clip;
        }
    }

    public override void onSwitchOn()
    {
        base.onSwitchOn();

        if (_stopOnSwitchOn)
        {
            _source.Stop();
        }
        else if (_delay == 0f)
        {
            _source.Play();
        }
        else{
            _source.PlayDelayed(_delay);
        }
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();

        if (!_stopOnSwitchOn)
        {
            _source.Stop();
        }
        else if (_delay == 0f)
        {
            _source.Play();
        }
        else {
            _source.PlayDelayed(_delay);
        }
    }
}
