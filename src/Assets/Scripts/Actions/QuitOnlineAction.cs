/*
 * A menu action that asks for confirmation in a yes/no popup; onExecute fires only when the player
 * picks yes.
 */
using UnityEngine;
using UnityEngine.Events;

public class QuitOnlineAction : MenuAction {

    public UnityEvent onExecute = new UnityEvent();

    public override void execute() {
        base.execute();
        InGamePopup.instance.display(LanguageManager.instance.loadTraduction("ui", 2), InGamePopup.Mode.YesNo, null, onExecute.Invoke);
    }

}
