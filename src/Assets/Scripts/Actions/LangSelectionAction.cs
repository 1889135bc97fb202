/*
 * A menu action that, after the base behaviour, sets LanguageManager's language to the inspector
 * choice.
 */
using UnityEngine;

public class LangSelectionAction : MenuAction {

    public Language lang;

    public override void execute() {
        base.execute();

        LanguageManager.instance.lang = lang;
    }

}
