/*
 * A menu action that opens the ios link on iPhone players and the android link on every other
 * platform, the editor included.
 */
using UnityEngine;

public class OpenURLByDeviceAction : MenuAction {

    public string android;
    public string ios;

    public override void execute() {
        base.execute();
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? ios : android);
    }

}
