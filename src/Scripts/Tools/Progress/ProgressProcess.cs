/*
 * Moves _value toward _targetValue each frame at _speed units per second, using GameTime's delta
 * when _useGameTime is set and Time.deltaTime otherwise. Both values stay within 0 to 1. On
 * arrival it raises AtTarget and then applies _mode. Readers get the value shaped by _curve
 * through getProgress.
 */
using UnityEngine;

public class ProgressProcess : MonoBehaviour
{
    public bool DEBUG;
    public float _speed = 1;
    public bool _useGameTime = true;
    private float _value, _targetValue;

    public Mode _mode;
    public enum Mode
    {
        None = 0,
        Loop = 1,
        PingPong = 2
    }
    public AnimationCurve _curve;

    private Rect _debugRect = new Rect(10, 10, 300, 150);

	public event System.Action AtTarget;
    


	void Update()
    {
        if (isAtTarget())
        {
            return;
        }

		float delta = _useGameTime ? GameTime.instance.DeltaTime : Time.deltaTime;

		// MoveTowards lands exactly on the target when within one step, so the equality tests
		// below hold. With _speed 2 and a delta of 0.016, each frame moves 0.032, and 0 to 1 takes
		// about 32 frames.
		_value = Mathf.MoveTowards(_value, _targetValue, delta * _speed);
        _value = Mathf.Clamp01(_value);

        if (isAtTarget())
        {
			if (AtTarget != null)
			{
				AtTarget();
			}

            if (_mode == Mode.Loop)
            {
                // Loop resets the value but keeps the target, so a run toward 1 starts again; with
                // a target of 0 it stays stopped.
                setEmpty();
            }
            else if (_mode == Mode.PingPong)
            {
                // PingPong flips the target: reaching 1 aims at 0, and reaching any other value,
                // such as 0.5, aims at 1.
                if (isFull())
                {
                    setProgress(0);
                }
                else
                {
                    setProgress(1);
                }
            }
        }
    }



    public void setFull()
    {
        // Changes only the value; if the target differs, Update moves back toward it.
        _value = 1;
    }

    public void setEmpty()
    {
        _value = 0;
    }

    public void setProgress(float value)
    {
        _targetValue = value;
        _targetValue = Mathf.Clamp01(_targetValue);
    }

    public void forceProgress(float value)
    {
        // Sets value and target together, so nothing moves and AtTarget is not raised.
        _targetValue = _value = value;
        _targetValue = _value = Mathf.Clamp01(_targetValue);
    }

    public void addProgress(float value)
    {
        _targetValue += value;
        _targetValue = Mathf.Clamp01(_targetValue);
    }

    public float getProgress()
    {
        return _curve.Evaluate(_value);
    }

    public bool isEmpty()
    {
        return _value == 0;
    }

    public bool isFull()
    {
        return _value == 1;
    }

    public bool isAtTarget()
    {
        return _value == _targetValue;
    }

    void OnGUI()
    {
        if (!DEBUG || !enabled) { return; }

        GUI.TextArea(_debugRect, "Progress : " + _value);
    }
}
