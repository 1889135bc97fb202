/*
 * Plays sound effects by name or index from the AudioClips loaded from the Resources folder Sounds
 * at Awake. Non-positional sounds go through a pool of AudioSources on this manager's own
 * GameObject. findAvailableAudioSource reuses any source that has stopped and adds one only when
 * all are busy, so the pool grows to the largest number of overlapping sounds and is never shrunk.
 * Positional sounds use AudioSources on the target GameObject instead and are fully 3D. Both
 * routes output to _master unless a mixer group is given, and only pooled sources are seen by
 * stopClip and isAlreadyPlaying.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class SoundsManager : MonoBehaviour {
    private static SoundsManager _instance;
    /// <summary>
    /// Default output group for both pooled and 3D sources.
    /// </summary>
    public AudioMixerGroup _master;
    
    /// <summary>
    /// Filled once in Awake; lookups by name take the first clip with that name.
    /// </summary>
    private AudioClip[] _clips;
    private List<AudioSource> _sources;

    #region properties

    public static SoundsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundsManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("[SOUNDS_MANAGER]").AddComponent<SoundsManager>();
                }
            }
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// A duplicate removes only this component and keeps its GameObject; only the instance loads
    /// clips and creates the pool.
    /// </summary>
    void Awake () {
        if (_instance == null || _instance == this)
        {
            _instance = this;
        }
        else {
            DestroyImmediate(this);
            return;
        }

        _sources = new List<AudioSource>();
        loadSounds();
	}

    private void loadSounds()
    {
        // Every AudioClip under a Resources/Sounds folder, in the order Resources.LoadAll returns
        // them; index lookups depend on that order.
        _clips = Resources.LoadAll<AudioClip>("Sounds");
    }

    public AudioSource playClip(int index)
    {
        return playClip(index, 1f);
    }

    public AudioSource playClip(int index, float volume)
    {
        return playClip(index, volume, false, null);
    }

    /// <summary>
    /// Returns null without playing when the index is past the last clip.
    /// </summary>
    public AudioSource playClip(int index, float volume, bool loop, AudioMixerGroup audioGroup)
    {
        AudioClip clip = getClip(index);
        if (clip == null)
        {
            return null;
        }

        return playClip(clip, volume, loop, audioGroup);
    }

    public AudioSource playClip(string name)
    {
        return playClip(name, 1f);
    }

    public AudioSource playClip(string name, float volume)
    {
        return playClip(name, volume, false, null);
    }

    public AudioSource playClip(string name, float volume, bool loop)
    {
        return playClip(name, volume, loop, null);
    }

    public AudioSource playClip(string name, float volume, bool loop, AudioMixerGroup audioGroup)
    {
        AudioClip clip = getClip(name);
        if (clip == null)
        {
            return null;
        }

        return playClip(clip, volume, loop, audioGroup);
    }

    /// <summary>
    /// With overload true, plays nothing and returns null while a pooled source is already playing
    /// a clip of that name, so a sound does not stack on itself; with false it always plays.
    /// </summary>
    public AudioSource playClip(string name, float volume, bool loop, bool overload)
    {
        if (overload && isAlreadyPlaying(name))
        {
            return null;
        }

        return playClip(name, volume, loop);
    }

    #region one clip

    /// <summary>
    /// Plays on a pooled source. The source's group is reset to _master when taken from the pool,
    /// so audioGroup applies to this playback only; loop and volume are overwritten each time.
    /// </summary>
    public AudioSource playClip(AudioClip clip, float volume, bool loop, AudioMixerGroup audioGroup)
    {
        AudioSource source = findAvailableAudioSource();

        source.clip = clip;
        if (audioGroup != null)
        {
            source.outputAudioMixerGroup = audioGroup;
        }
        source.volume = volume;
        source.loop = loop;
        source.Play();

        return source;
    }

    #endregion


    #region 3d

    /// <summary>
    /// Uses the first AudioSource on go, adding one if there is none, and replaces its clip even if
    /// it is still playing; returns null when no clip has that name.
    /// </summary>
    public AudioSource play3DClip(string name, GameObject go, float volume, bool loop = false, AudioMixerGroup audioGroup = null)
    {
        AudioClip clip = getClip(name);
        if (clip == null)
        {
            return null;
        }

        AudioSource source = go.GetComponent<AudioSource>();
        if (source == null)
        {
            source = go.AddComponent<AudioSource>();
        }
        set3DSource(source, clip, audioGroup, volume, loop);

        source.Play();
        return source;
    }

    /// <summary>
    /// With cumulateSources true, sounds on the same object can overlap: the first idle AudioSource
    /// on go is reused, otherwise a new one is added. When prefab is given, the new source takes
    /// pitch, Doppler, rolloff and distance settings from it. With false, this behaves like the
    /// overload above and ignores prefab.
    /// </summary>
    public AudioSource play3DClip(string name, GameObject go, float volume, bool cumulateSources, AudioSource prefab, bool loop = false, AudioMixerGroup audioGroup = null)
    {
        if (!cumulateSources)
        {
            return play3DClip(name, go, volume, loop, audioGroup);
        }

        AudioClip clip = getClip(name);
        if (clip == null)
        {
            return null;
        }

        AudioSource[] sources = go.GetComponents<AudioSource>();
        for (int i = 0; i < sources.Length; ++i)
        {
            if (!sources[i].isPlaying)
            {
                set3DSource(sources[i], clip, audioGroup, volume, loop);

                sources[i].Play();
                return sources[i];
            }
        }

        AudioSource newSource = go.AddComponent<AudioSource>();
        if (prefab != null)
        {
            newSource = copyAudioSource(newSource, prefab);
        }

        set3DSource(newSource, clip, audioGroup, volume, loop);

        newSource.Play();
        return newSource;
    }

    /// <summary>
    /// spatialBlend 1 makes the source fully 3D; a null audioGroup falls back to _master instead of
    /// keeping the source's previous group.
    /// </summary>
    private void set3DSource(AudioSource source, AudioClip clip, AudioMixerGroup audioGroup, float volume, bool loop)
    {
        if (source == null)
        {
            return;
        }
        source.clip = clip;
        if (audioGroup != null)
        {
            source.outputAudioMixerGroup = audioGroup;
        }
        else
        {
            source.outputAudioMixerGroup = _master;
        }
        source.volume = volume;
        source.spatialBlend = 1.0f;
        source.loop = loop;
    }

    /// <summary>
    /// Copies six playback settings into target and returns that same target; clip, volume and
    /// group are set afterward by set3DSource.
    /// </summary>
    private AudioSource copyAudioSource(AudioSource target, AudioSource prefab)
    {
        target.playOnAwake = prefab.playOnAwake;
        target.pitch = prefab.pitch;
        target.dopplerLevel = prefab.dopplerLevel;
        target.rolloffMode = prefab.rolloffMode;
        target.maxDistance = prefab.maxDistance;
        target.minDistance = prefab.minDistance;

        return target;
    }

    #endregion

    /// <summary>
    /// Stops only the first pooled source whose clip has this name, whether or not it is playing;
    /// sources created by play3DClip are untouched.
    /// </summary>
    public void stopClip(string name)
    {
        foreach (AudioSource source in _sources)
        {
            if (source.clip.name == name)
            {
                source.Stop();
                break;
            }
        }
    }

    public AudioClip getClip(int index)
    {
        if (index >= _clips.Length)
        {
            return null;
        }
        return _clips[index];
    }

    public AudioClip getClip(string name)
    {
        for(int i = 0; i < _clips.Length; ++i)
        {
            if (_clips[i].name == name)
            {
                return _clips[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first pooled source that is not playing, else a new one added to this GameObject
    /// and to the pool. Example: with three pooled sources all playing, a fourth is created and
    /// stays in the pool afterward.
    /// </summary>
    private AudioSource findAvailableAudioSource()
    {
        for(int i = 0; i < _sources.Count; ++i)
        {
            if (!_sources[i].isPlaying)
            {
                _sources[i].outputAudioMixerGroup = _master;
                return _sources[i];
            }
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = _master;
        _sources.Add(source);

        return source;
    }

    /// <summary>
    /// Checks pooled sources only.
    /// </summary>
    private bool isAlreadyPlaying(string name)
    {
        for (int i = 0; i < _sources.Count; ++i)
        {
            if (_sources[i].isPlaying && _sources[i].clip.name == name)
            {
                return true;
            }
        }

        return false;
    }
}
