/*
 * Fires onEnd once each time the sibling AudioSource stops after playing. Update latches
 * _isPlaying on the frame playback is seen, then invokes the event on the first frame it is no
 * longer playing.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class OnAudioClipEnd : MonoBehaviour
{
    AudioSource _source;
    bool _isPlaying;
    
    public UnityEvent onEnd = new UnityEvent();

    void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (!_isPlaying)
            _isPlaying = _source.isPlaying;
        else
        {
            if (!_source.isPlaying)
            {
                _isPlaying = false;
                onEnd.Invoke();
            }
        }
    }
}
