/*
 * Drives a legacy Animation component from the ReceiverTween play, rewind and stop calls. When
 * needed, clips are added to _targetAnim under their own names and given the inherited _speed. On
 * stop, the clips are removed again, so each play adds them afresh. Update calls stop as soon as
 * the Animation has nothing playing.
 */
using UnityEngine;

public class ReceiverAnimation : ReceiverTween {

    [Header("Specific Settings")]
    [Space(2)]
    public Animation _targetAnim;
    public AnimationClip[] _clips;

    public override void reset()
    {
        base.reset();
    }

    /// <summary>
    /// Play is called for a clip only while the Animation reports nothing playing; once one clip
    /// has started, the rest receive only their speed and wrap mode.
    /// </summary>
    public override void play()
    {
        base.play();
        for (int i = 0; i < _clips.Length; ++i)
        {
            if (_targetAnim[_clips[i].name] == null)
            {
                _targetAnim.AddClip(_clips[i], _clips[i].name);
            }
        }

        for (int i = 0; i < _clips.Length; ++i)
        {
            _targetAnim[_clips[i].name].speed = _speed;
            setWrapMode(_targetAnim[_clips[i].name]);
            if (!_targetAnim.isPlaying)
            {
                _targetAnim.Play(_clips[i].name);
            }
        }
        
    }

    /// <summary>
    /// Runs clips backward at -_speed, starting a clip at its end time so it plays toward 0.
    /// Example: with _speed 2, a 3 s clip starts at time 3 and finishes in 1.5 s. Wrap mode is not
    /// set here.
    /// </summary>
    public override void rewind()
    {
        base.rewind();

        for (int i = 0; i < _clips.Length; ++i)
        {
            if (_targetAnim[_clips[i].name] == null)
            {
                _targetAnim.AddClip(_clips[i], _clips[i].name);
            }
            _targetAnim[_clips[i].name].speed = -_speed;
            if (!_targetAnim.isPlaying)
            {
                _targetAnim.Play(_clips[i].name);
                _targetAnim[_clips[i].name].time = _targetAnim[_clips[i].name].length;
            }
        }
       
    }

    /// <summary>
    /// Removing the clips means play and rewind add them again next time.
    /// </summary>
    public override void stop()
    {
        base.stop();

        for (int i = 0; i < _clips.Length; ++i)
        {
            if (_targetAnim[_clips[i].name] != null)
            {
                _targetAnim.Stop(_clips[i].name);
                _targetAnim.RemoveClip(_clips[i].name);
            }
        }
    }

    /// <summary>
    /// Every frame with nothing playing calls stop, which also runs the base stop.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!_targetAnim.isPlaying)
        {
            stop();
        }
    }

    /// <summary>
    /// Any _mode value other than these three leaves the wrap mode unchanged.
    /// </summary>
    private void setWrapMode(AnimationState state)
    {
        switch (_mode)
        {
            case Mode.None:
                state.wrapMode = WrapMode.Default;
                break;
            case Mode.Loop:
                state.wrapMode = WrapMode.Loop;
                break;
            case Mode.PingPong:
                state.wrapMode = WrapMode.PingPong;
                break;
        }
    }
}
