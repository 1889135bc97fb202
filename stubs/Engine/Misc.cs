// Stand-in for the Unity engine: animation, audio, rendering and immediate-mode GUI types. Values are kept, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0 }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float weight;
        public float time;
        public WrapMode wrapMode;

        public float length
        {
            get { return clip.length; }
        }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        [NonSerialized] string _playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return _states.TryGetValue(name, out state) ? state : null;
            }
        }

        public bool isPlaying
        {
            // Stays true until Stop is called with the same name; in Unity it also turns false
            // once a non-looping clip has run its length.
            get { return _playing != null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states[newName] = new AnimationState { clip = clip };
        }

        public void RemoveClip(string clipName)
        {
            _states.Remove(clipName);
        }

        public bool Play()
        {
            // Starts whichever state the dictionary enumerates first, whereas Unity plays the
            // component's default clip.
            foreach (string name in _states.Keys)
            {
                return Play(name);
            }
            return false;
        }

        public bool Play(string name)
        {
            if (!_states.ContainsKey(name))
            {
                return false;
            }
            _playing = name;
            return true;
        }

        public void Stop(string name)
        {
            if (_playing == name)
            {
                _playing = null;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Plays one state of a given length: its normalized time runs from 0 while the animator is enabled.</summary>
    public class Animator : Behaviour
    {
        public float stateLength = 1f;
        [NonSerialized] float _time;
        [NonSerialized] int _frame = -1;
        [NonSerialized] Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Time advances only when this is queried, by the current frame's deltaTime, so frames
            // without a query add nothing; layerIndex and the SetBool values have no effect. Unity
            // advances states every frame and follows transitions.
            if (enabled && _frame != Time.frameCount)
            {
                _time += _frame < 0 ? 0f : Time.deltaTime;
                _frame = Time.frameCount;
            }
            return new AnimatorStateInfo { normalizedTime = stateLength > 0f ? _time / stateLength : 1f };
        }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Plays nothing: a source is playing for its clip's length (or forever when it loops).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public float dopplerLevel = 1f;
        public AudioRolloffMode rolloffMode;
        public float maxDistance = 500f;
        public float minDistance = 1f;
        public float spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] float _start = -1f;
        [NonSerialized] float _length;

        public bool isPlaying
        {
            get { return _start >= 0f && (loop || Time.time - _start < _length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            _start = Time.time + delay;
            // The length ignores pitch, though in Unity pitch changes playback speed and so how
            // long the clip plays.
            _length = clip.length;
            EngineHost.playedClips.Add(clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                EngineHost.playedClips.Add(oneShot.name);
            }
        }

        public void Stop()
        {
            _start = -1f;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float emissionRate = 10f;
        [NonSerialized] bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class Material : Object
    {
        /// <summary>
        /// This field is kept apart from SetColor values, whereas in Unity Material.color reads and
        /// writes the "_Color" property.
        /// </summary>
        public Color color = Color.white;
        [NonSerialized] Dictionary<string, object> _values = new Dictionary<string, object>();

        public void SetColor(string name, Color value)
        {
            _values[name] = value;
        }

        public Color GetColor(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) ? (Color)value : Color.black;
        }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) ? (float)value : 0f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();

        public Material material
        {
            // Gives the shared material itself, whereas Unity hands each renderer its own copy on
            // first access.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public static class DynamicGI
    {
        public static void SetEmissive(Renderer renderer, Color color)
        {
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        public int fontSize = 14;

        public float CalcHeight(GUIContent content, float width)
        {
            int perLine = Math.Max(1, (int)(width / (fontSize * 0.5f)));
            int lines = 0;
            foreach (string paragraph in content.text.Split('\n'))
            {
                lines += Math.Max(1, (paragraph.Length + perLine - 1) / perLine);
            }
            return lines * fontSize;
        }
    }

    public class GUISkin
    {
        public GUIStyle GetStyle(string styleName)
        {
            return new GUIStyle();
        }
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        public static string TextArea(Rect position, string text)
        {
            // Gives back the text unchanged because no input is handled, whereas Unity returns the
            // text as the user has edited it.
            return text;
        }
    }

    public class Event
    {
        public Vector2 mousePosition;

        public static Event current = new Event();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        [NonSerialized] Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
