/*
 * Plays this object's ParticleSystem, which RequireComponent guarantees, on switch on. On switch
 * off it plays again if _playOnSwitchOff is set, and stops otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ReceiverPlayParticles : Receiver {
    public bool _playOnSwitchOff = false;

    private ParticleSystem _particles;

    protected override void Awake()
    {
        base.Awake();
        _particles = GetComponent<ParticleSystem>();
    }

    public override void onSwitchOn()
    {
        base.onSwitchOn();
        _particles.Play();
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();

        if (_playOnSwitchOff)
        {
            _particles.Play();
        }
        else
        {
            _particles.Stop();
        }
    }
}
