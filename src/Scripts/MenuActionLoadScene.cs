/*
 * Menu action that asks the application manager to fade out and load the scene named _name.
 */
using UnityEngine;

public class MenuActionLoadScene : MenuAction {
    public string _name;

    public override void execute()
    {
        base.execute();
        ApplicationManager.instance.switchScene(_name);
    }
}
