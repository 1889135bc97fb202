/*
 * Pauses shared game time on switch on and resumes it at scale 1 on switch off; _inverse swaps the
 * two. Going through the timeScale property raises eventTimeScale whenever the value changes.
 */
using UnityEngine;

public class ReceiverGameTime : Receiver {
    public bool _inverse = false;

    public override void onSwitchOn()
    {
        base.onSwitchOn();
        if (!_inverse)
        {
            GameTime.instance.timeScale = 0.0f;
        }
        else{
            GameTime.instance.timeScale = 1.0f;
        }
    }

    public override void onSwitchOff()
    {
        base.onSwitchOff();

        if (!_inverse) { 
            GameTime.instance.timeScale = 1.0f;
        }
        else
        {
            GameTime.instance.timeScale = 0.0f;
        }
    }
}
