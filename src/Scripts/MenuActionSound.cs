/*
 * Menu action that plays one clip, picked at random by name from _sounds, through the shared sound
 * manager at _volume.
 */
using UnityEngine;

public class MenuActionSound : MenuAction {
    public string[] _sounds;
    [Range(0, 1)]
    public float _volume;

    public override void execute()
    {
        base.execute();
        int ind = Random.Range(0, _sounds.Length);
        SoundsManager.instance.playClip(_sounds[ind], _volume);
    }
}
