/*
 * Maps a slider value between 0 and 1 onto an exposed AudioMixer parameter, ranging from minValue
 * to maxValue.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SliderVolume : MonoBehaviour 
{
    public AudioMixer mixer;
    public string exposedParam;
    public float maxValue;
    public float minValue = -80f;

    public void execute(float value)
    {
        // Mathf.Lerp clamps value to 0–1, so with -80 and 0 a value of 0.5 sets the parameter to
        // -40.
        mixer.SetFloat(exposedParam, Mathf.Lerp(minValue, maxValue, value));
    }

}
