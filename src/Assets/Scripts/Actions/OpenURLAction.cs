/*
 * A menu action that runs the base behaviour, then opens the inspector-set link.
 */
using UnityEngine;

public class OpenURLAction : MenuAction {

    public string link;

    public override void execute() {
        base.execute();
        Application.OpenURL(link);
    }

}
