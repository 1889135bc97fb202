/*
 * Drives a single full-screen Image fader through the ReceiverColorTo tween on the same object.
 * fadeIn takes the image from the given colour at alpha 0 to alpha 1, and fadeOut does the
 * reverse. Both add onEnd to _end, which the tween triggers by method name through
 * executeEndCallback. fadeInOut chains a fade-in, a one-frame wait and a rewind of the same tween,
 * and that rewind ends in executeInOutCallback. Each callback field is cleared after it fires.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

[RequireComponent (typeof(ReceiverColorTo))]
public class PlaneFader : MonoBehaviour
{
    private static PlaneFader _instance;



    public static PlaneFader instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlaneFader>();
                if (_instance == null)
                {
                    // The object is created with an Image so Awake can find one; RequireComponent
                    // makes AddComponent also add the ReceiverColorTo.
                    _instance = new GameObject("plane_fader", typeof(Image)).AddComponent<PlaneFader>();
                }
            }
            return _instance;
        }
    }

    private Action _end;

    private Action _inOutCallback;

    private Image _image;
    private ReceiverColorTo _colorTo;

    void Awake()
    {
        if (_instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = this;



        _image = GetComponent<Image>();
        _image.enabled = true;

        _colorTo = GetComponent<ReceiverColorTo>();
    }
    
    public void fadeIn()
    {
        fadeIn(1);
    }

    public void fadeIn(float speed)
    {
        fadeIn(speed, Color.black, null);
    }

    public void fadeIn(float speed, Color color, Action onEnd = null)
    {
        _colorTo.setEmpty();
        _colorTo._speed = speed;

        color.a = 0;
        _image.color = color;

        color.a = 1;
        _colorTo._desiredColor = color;

        _colorTo.setStartValues();

        // The callback is added with +=, not assigned: a fade started before the previous one
        // reports back queues both callbacks, and both run at the next executeEndCallback.
        _end += onEnd;
        _colorTo.play(gameObject, "executeEndCallback");
    }

    public void fadeOut()
    {
        fadeOut(1);
    }

    public void fadeOut(float speed)
    {
        fadeOut(speed, Color.black, null);
    }

    public void fadeOut(float speed, Color color, Action onEnd = null)
    {
        _colorTo.setEmpty();
        _colorTo._speed = speed;
        
        color.a = 1;
        _image.color = color;
        
        color.a = 0;
        _colorTo._desiredColor = color;
        
        _colorTo.setStartValues();

        _end += onEnd;
        _colorTo.play(gameObject, "executeEndCallback");
    }


    public void fadeInOut(float speed, Color color, Action onEnd = null, bool callbackAfterFadeIn = true)
    {
        // When true, onEnd runs together with wait at the moment the fade-in finishes, with the
        // colour fully opaque. When false, onEnd is kept in _inOutCallback and runs only after the
        // rewind completes. KinematicsTransition relies on the default to act while the screen is
        // covered.
        if (callbackAfterFadeIn)
        {
            onEnd += wait;
            fadeIn(speed, color, onEnd);
        }else{
            _inOutCallback = onEnd;
            fadeIn(speed, color, wait);
        }
    }
    public void wait()
    {
        StartCoroutine("waitCoroutine");
    }
    private IEnumerator waitCoroutine()
    {
        // The rewind starts one frame after the fade-in's end callback, not inside it.
        yield return null;
        _colorTo.rewind(gameObject, "executeInOutCallback");
    }


    
    public void executeEndCallback()
    {
        if (_end != null)
        {
            _end();
        }
        // The field is reset after the call, so a callback added to _end while _end is running is
        // cleared as well.
        _end = null;
    }

    public void executeInOutCallback()
    {
        if (_inOutCallback != null)
        {
            _inOutCallback();
        }
        _inOutCallback = null;
    }
    

    public bool isPlaying()
    {
        return _colorTo.isPlaying;
    }
}
