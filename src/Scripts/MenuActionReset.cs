/*
 * Menu action that returns to the scene that was open when the application manager first woke.
 */
using UnityEngine;

public class MenuActionReset : MenuAction {
    public override void execute()
    {
        base.execute();
        ApplicationManager.instance.reset();
    }
}
