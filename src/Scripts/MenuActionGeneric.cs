/*
 * Menu action that sets the shared game time scale to scaleValue, limited to 0–10 in the
 * inspector.
 */
using UnityEngine;

public class GameTimeAction : MenuAction {
    [Range(0, 10)]
    public float scaleValue = 1.0f;

    public override void execute()
    {
        base.execute();
        GameTime.instance.timeScale = scaleValue;
    }
}
