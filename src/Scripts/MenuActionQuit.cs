/*
 * Menu action that quits the application; Unity ignores Application.Quit in the editor.
 */
using UnityEngine;

public class MenuActionQuit : MenuAction {
    public override void execute()
    {
        base.execute();
        Application.Quit();
    }
}
