/*
 * Persistent singleton that runs queued public methods one at a time through reflection. Four
 * parallel lists hold each entry's target, method, arguments and delay at the same index. Update
 * adds GameTime.instance.DeltaTime to a timer and invokes the head once the timer reaches that
 * entry's delay. Input-mode entries block until waitForInput(false), and zero-delay entries run
 * back to back in the same call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

public class Delayer : MonoBehaviour
{

    private static Delayer _instance;
    public enum Mode
    {
        Time,
        Input
    };

    private bool _isPaused;
    private bool _waitForInput;

    public event Action<bool> waiting;
    private List<object> _objects;
    private List<MethodInfo> _methods;
    private List<object[]> _parameters;
    /// <summary>
    /// Each entry's delay is counted from the previous invocation; -1 marks an entry that waits for
    /// input.
    /// </summary>
    private List<float> _times;

    /// <summary>
    /// The threshold for the current head and the elapsed time both start at 0.7; Start replaces
    /// them with settings.delayBetweenActions.
    /// </summary>
    private float _deltaTime = 0.7f;
    private float _timer = 0.7f;

    public static Delayer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Delayer>();
                if (_instance == null)
                {
                    _instance = new GameObject("[DELAYER]").AddComponent<Delayer>();
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }

        _objects = new List<object>(5);
        _methods = new List<MethodInfo>(5);
        _parameters = new List<object[]>(5);
        _times = new List<float>(5);
    }

    private void Start()
    {
        _deltaTime = _timer = ValuesManager.instance.settings.delayBetweenActions;
    }

    ///////////////////////////////////////////////
    // CONTROLS
    ///////////////////////////////////////////////

    public void restart()
    {
        pause(false);
    }

    public void pause(bool value)
    {
        _isPaused = value;
    }

    public void waitForInput(bool value)
    {
        _waitForInput = value;
        if (waiting != null)
        {
            waiting(value);
        }
        if (!value)
        {
            // Releasing the wait runs the head at once, so an entry must be queued whenever false
            // is passed.
            invokeCurrentMethod();
        }
    }

    ///////////////////////////////////////////////
    // FUNCTION
    ///////////////////////////////////////////////

    public void addMethodToWaitList<T>(T o, string methodName, object[] parameters = null, Mode mode = Mode.Time, object modeValue = null, bool rightAfter = false, int insertionIndex = 1)
    {
        float delay = 0f;
        switch (mode)
        {
            case Mode.Time:
                {
                    // A null modeValue counts as no delay, and one whose text does not parse as a
                    // float drops the request silently.
                    if (!float.TryParse((modeValue ?? 0f).ToString(), out delay))
                    {
                        return;
                    }
                }
                break;
            case Mode.Input:
                {
                    delay = -1;
                }
                break;
        }

        if (rightAfter)
        {
            // Index 0 is the next entry to run, so the default 1 queues right after it; Insert
            // throws when the index is beyond the queue length.
            _objects.Insert(insertionIndex, o);
            // GetMethod searches the static type T and finds only a public method with this name.
            _methods.Insert(insertionIndex, typeof(T).GetMethod(methodName));
            _parameters.Insert(insertionIndex, parameters);
            _times.Insert(insertionIndex, delay);

            // A new head takes over the current threshold, and an input-mode head starts the wait
            // at once.
            if (insertionIndex == 0)
            {
                _deltaTime = delay;
                if (delay == -1)
                {
                    waitForInput(true);
                }
            }
        }
        else
        {
            _objects.Add(o);
            _methods.Add(typeof(T).GetMethod(methodName));
            _parameters.Add(parameters);
            _times.Add(delay);
        }
    }

    public void removeLastMethod()
    {
        if (_methods.Count == 0)
        {
            return;
        }
        _objects.RemoveAt(_objects.Count - 1);
        _methods.RemoveAt(_methods.Count - 1);
        _parameters.RemoveAt(_parameters.Count - 1);
        _times.RemoveAt(_times.Count - 1);
    }

    private void Update()
    {
        if (_isPaused || _waitForInput)
        {
            return;
        }

        if (_objects.Count == 0)
        {
            // Holding the timer at the threshold makes the next entry queued into an empty list
            // run on the following Update instead of waiting out its own delay.
            _timer = _deltaTime;
            return;
        }

        _timer += GameTime.instance.DeltaTime;
        if (_timer < _deltaTime)
        {
            return;
        }
        invokeCurrentMethod();
    }

    private void invokeCurrentMethod()
    {
        // Nothing runs while paused, even when waitForInput(false) calls this; the entry stays
        // queued.
        if (_isPaused)
        {
            return;
        }
        _methods[0].Invoke(_objects[0], _parameters[0]);
        _objects.RemoveAt(0);
        _methods.RemoveAt(0);
        _parameters.RemoveAt(0);
        _times.RemoveAt(0);
        // The timer restarts so that the new head's delay is counted from this call.
        _timer = 0f;
        if (_methods.Count == 0)
        {
            return;
        }
        _deltaTime = _times[0];
        if (_deltaTime < 0)
        {
            waitForInput(true);
        }
        if (_deltaTime == 0)
        {
            // Zero-delay entries chain recursively, so a run of them all executes within this
            // call.
            invokeCurrentMethod();
        }
    }
}
