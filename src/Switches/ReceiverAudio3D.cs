/*
 * Plays a random positional sound on this GameObject through SoundsManager.play3DClip: from
 * _onNames on switch on and _offNames on switch off, with the chosen loop, group and volume.
 */
using UnityEngine;
using UnityEngine.Audio;

public class ReceiverAudio3D : Receiver {
    public string[] _onNames;
    public string[] _offNames;
    public bool _stopOnSwitchOff = false;
    public bool _loop = false;
    public AudioMixerGroup _audioGroup;
    [Range(0,1)]
    public float _volume = 1f;

    /// <summary>
    /// The source of the most recent playSound, on or off; set to null when the chosen name matched
    /// no clip.
    /// </summary>
    private AudioSource _source;

    public override void onSwitchOn()
    {
        base.onSwitchOn();
     
        playSound(_onNames);
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();
        
        playSound(_offNames);
        if (_stopOnSwitchOff && _source != null)
        {
            _source.Stop();
        }
    }

    private void playSound(string[] names) {
        // An empty or null list plays nothing and leaves _source unchanged.
        if (names == null || names.Length == 0)
        {
            return;
        }

        int ind = Random.Range(0, names.Length);
        // play3DClip reuses this object's first AudioSource, so a new sound cuts off the previous
        // one.
        _source = SoundsManager.instance.play3DClip(names[ind], gameObject, _volume, _loop, _audioGroup);
    }
}
