/*
 * Plays a random non-positional sound through the shared SoundsManager when the switch changes: a
 * name from _onNames on switch on, and from _offNames on switch off. With _stopSoundsOnSwitch set,
 * each change also stops the other list's sounds.
 */
using UnityEngine;

public class ReceiverAudio : Receiver {
    public string[] _onNames;
    public string[] _offNames;
    public bool _stopSoundsOnSwitch = false;

    [Range(0, 1)]
    public float _volume = 1f;

    public override void onSwitchOn()
    {
        base.onSwitchOn();

        if (_onNames.Length != 0)
        {
            playSounds(_onNames);
        }

        if (_stopSoundsOnSwitch)
        {
            stopSounds(_offNames);
        }
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();
        if (_offNames.Length != 0)
        {
            playSounds(_offNames);
        }

        if (_stopSoundsOnSwitch)
        {
            stopSounds(_onNames);
        }
    }

    private void playSounds(string[] names)
    {
        if (names == null)
        {
            return;
        }

        // Random.Range with int bounds excludes the upper one: three names give index 0, 1 or 2.
        int ind = Random.Range(0, names.Length);
        SoundsManager.instance.playClip(names[ind], _volume);
    }

    /// <summary>
    /// stopClip stops at most one pooled source per name.
    /// </summary>
    private void stopSounds(string[] names)
    {
        if (names == null)
        {
            return;
        }

        foreach (string name in names)
        {
            SoundsManager.instance.stopClip(name);
        }
    }
}
