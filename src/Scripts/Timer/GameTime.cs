/*
 * Provides a game-level time scale separate from Unity's Time.timeScale, shared through one
 * persistent instance. Each Update and FixedUpdate multiplies Unity's deltas by _timeScale.
 * Scripts such as ApplicationManager read DeltaTime instead of Time.deltaTime, so setting the
 * scale to 0 freezes them while the engine keeps running. Changes made through the timeScale
 * property raise eventTimeScale.
 */
using UnityEngine;

public class GameTime : MonoBehaviour {
    public event System.Action<float> eventTimeScale;

    private static GameTime _instance;

    private float _deltaTime;
    private float _fixedDeltaTime;

    private float _timeScale = 1.0f;
    /// <summary>
    /// When set, Awake starts the scale at 0 without raising eventTimeScale.
    /// </summary>
    public bool timeScaleEqualsZeroAtStart = false;

    #region properties

    public static GameTime instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameTime>();
                if (_instance == null)
                {
                    _instance = new GameObject("[GAME_TIME]").AddComponent<GameTime>();
                }
            }
            return _instance;
        }
    }

    public float DeltaTime
    {
        get { return _deltaTime; }
    }

    public float FixedDeltaTime
    {
        get { return _fixedDeltaTime; }
    }

    public float timeScale
    {
        get { return _timeScale; }
        // Raises eventTimeScale with the new value only when it differs from the old one.
        set {
            if (_timeScale == value)
            {
                return;
            }
            _timeScale = value;

            if (eventTimeScale != null)
            {
                eventTimeScale(value);
            }
        }
    }

    #endregion properties

    void Awake()
    {
        // _instance may already be this when the instance getter found the component before its
        // Awake ran.
        if (_instance == null || _instance == this)
        {
            _instance = this;
        }
        else {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        if (timeScaleEqualsZeroAtStart)
        {
            _timeScale = 0.0f;
        }
    }

    void Update()
    {
        // Example: a 0.02 s frame at scale 0.5 gives 0.01. Readers get whatever the latest
        // GameTime Update computed, so a script updating before it in a frame sees the previous
        // frame's value.
        _deltaTime = Time.deltaTime * _timeScale;
    }

    void FixedUpdate()
    {
        _fixedDeltaTime = Time.fixedDeltaTime * _timeScale;
    }

    /// <summary>
    /// Assigns the scale directly, without raising eventTimeScale, unlike the timeScale setter.
    /// </summary>
    public void setTimeScale(float value)
    {
        _timeScale = value;
    }
}
