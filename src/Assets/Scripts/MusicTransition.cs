/*
 * Gathers every ReceiverTween under this object on Awake, then plays or rewinds all of them
 * together. Play and Rewind need Awake to have run first.
 */
using UnityEngine;

public class MusicTransition : MonoBehaviour
{
    ReceiverTween[] _tweens;

    void Awake()
    {
        _tweens = GetComponentsInChildren<ReceiverTween>();
    }

    public void Play()
    {
        for (int i = 0; i < _tweens.Length; i++)
        {
            _tweens[i].play();
        }
    }

    public void Rewind()
    {
        for (int i = 0; i < _tweens.Length; i++)
        {
            _tweens[i].rewind();
        }
    }

}
