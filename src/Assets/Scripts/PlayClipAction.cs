/*
 * A menu action that plays its clip once on the AudioSource of the object named FX_source, found
 * in Start.
 */
using UnityEngine;

public class PlayClipAction : MenuAction
{
    public AudioClip clip;
    AudioSource _source;

    void Start()
    {
        _source = GameObject.Find("FX_source").GetComponent<AudioSource>();
    }

    public override void execute()
    {
        base.execute();
        _source.PlayOneShot(clip);
    }
}
