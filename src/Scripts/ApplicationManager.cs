/*
 * Keeps one persistent manager that changes scenes behind a screen fade and a matching
 * master-volume fade. Scene changes start from switchScene, reset or the reset key. Each one asks
 * the plane fader to fade to black and passes loadLevel as the callback, which loads the scene
 * named in _toLoad. Every frame, progressUpdate walks _progress toward _targetProgress and maps it
 * to the mixer's masterVolume. For switchScene, this makes the sound fade down before the load and
 * back up after it.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class ApplicationManager : MonoBehaviour {
    private static ApplicationManager _instance;

    public AudioMixer _master;
    public bool _canReset = true;
    public KeyCode _resetButton = KeyCode.R;
    private bool _reset;

    /// <summary>
    /// Used both as the plane fader's speed and as the rate of _progress per second of game time:
    /// at 2, a full volume fade lasts half a second.
    /// </summary>
    private float _fadeSpeed = 2f;
    private PlaneFader _plane;

    private GameObject _loadingMessage;

    private string _toLoad;

    /// <summary>
    /// _progress 0 means full volume and 1 means silence; progressUpdate moves it toward
    /// _targetProgress.
    /// </summary>
    private float _progress;
    private float _targetProgress;

    private string _firstScene;

    #region properties

    public static ApplicationManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ApplicationManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("application_manager").AddComponent<ApplicationManager>();
                }
            }
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// The first manager to wake becomes the instance and survives scene loads; a later copy
    /// destroys its whole GameObject and returns before doing anything else.
    /// </summary>
    void Awake () {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // Recorded only by the surviving instance, so reset always returns to the scene the game
        // started in, not the current one.
        _firstScene = Application.loadedLevelName;

        // The matching object stays hidden until loadLevel shows it.
        Transform loading = lookForLoadingMessage(transform);
        if (loading != null)
        {
            _loadingMessage = loading.gameObject;
            _loadingMessage.SetActive(false);
        }
	}

    /// <summary>
    /// Returns the first descendant named exactly "loading", checking each child before that
    /// child's own children, or null when there is none.
    /// </summary>
    private Transform lookForLoadingMessage(Transform trans)
    {
        foreach (Transform child in trans)
        {
            if (child.name == "loading")
            {
                return child;
            }

            Transform childFind = lookForLoadingMessage(child);
            if (childFind != null)
            {
                return childFind;
            }
        }

        return null;
    }

    void Start()
    {
        _plane = PlaneFader.instance;
        if (_plane == null)
        {
            Debug.LogWarning("[" + GetType().ToString() + "] " + name + " : There is no plane fader in the current scene !");
            return;
        }

        // While the plane fades out, the volume rises from silence (_progress 1) to full (target
        // 0).
        _plane.fadeOut(_fadeSpeed);

        _progress = 1.0f;

        _targetProgress = 0.0f;

        CommandsConsole.instance.create();
    }

    /// <summary>
    /// Runs after each load: clears _reset so the reset key works again, and hides the loading
    /// message.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        _reset = false;
        if (_loadingMessage != null)
        {
            _loadingMessage.SetActive(false);
        }
    }

	void Update () {
        progressUpdate();

        if (!_canReset)
        {
            return;
        }

        // _reset blocks repeated presses while the fade and load are under way; the key reloads
        // the current scene and leaves the volume targets unchanged.
        if (Input.GetKeyDown(_resetButton) && !_reset)
        {
            _plane.fadeInOut(_fadeSpeed, Color.black, loadLevel, true);
            _reset = true;
            _toLoad = Application.loadedLevelName;
        }
	}

    public void reset()
    {
        switchScene(_firstScene);
    }

    /// <summary>
    /// Both targets are set so the volume fades to silence during the fade to black; loadLevel then
    /// points the target back to full. enabled is set in case progressUpdate had turned the
    /// component off.
    /// </summary>
    public void switchScene(string nextSceneName)
    {
        _plane.fadeInOut(_fadeSpeed, Color.black, loadLevel, true);
        _reset = true;
        _toLoad = nextSceneName;
        enabled = true;

        _progress = 0.0f;
        _targetProgress = 1.0f;
    }

    /// <summary>
    /// Called back by the plane fader once the screen is black; setting _targetProgress to 0 makes
    /// the volume rise again from wherever it stands.
    /// </summary>
    public void loadLevel()
    {
        if (_loadingMessage != null)
        {
            _loadingMessage.SetActive(true);
        }
        Application.LoadLevel(_toLoad);
        _targetProgress = 0.0f;
        enabled = true;
        System.GC.Collect();
    }

    /// <summary>
    /// Must be run with StartCoroutine; waits timeBeforeCollect seconds of Unity's scaled time,
    /// then forces a collection.
    /// </summary>
    public IEnumerator collectGarbage(float timeBeforeCollect)
    {
        yield return new WaitForSeconds(timeBeforeCollect);
        System.GC.Collect();
    }

    private void progressUpdate()
    {
        // Moves by at most _fadeSpeed times the game-time delta per frame, so at game time scale 0
        // the volume stays where it is.
        _progress = Mathf.MoveTowards(_progress, _targetProgress, _fadeSpeed * GameTime.instance.DeltaTime);

        if (_master == null)
        {
            return;
        }

        // Linear in decibels: _progress 0.25 gives -20 dB and 1 gives -80 dB. The mixer must
        // expose a parameter named masterVolume.
        float volume = Mathf.Lerp(0, -80, _progress);
        _master.SetFloat("masterVolume", volume);

        // MoveTowards lands exactly on the target, so the equality test holds. The component
        // disables itself, which also stops Update, only when resets are off; switchScene and
        // loadLevel turn it back on.
        if (_progress == _targetProgress && !_canReset)
        {
            enabled = false;
        }
    }
}
