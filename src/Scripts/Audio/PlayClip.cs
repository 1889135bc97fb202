/*
 * Plays the assigned clip by name through SoundsManager, routed to the chosen mixer group.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PlayClip : MonoBehaviour
{
	public AudioClip clip;
	public AudioMixerGroup group;
	
	public void playClip()
	{
		SoundsManager.instance.playClip(clip.name, 1, false, group);
	}
}
