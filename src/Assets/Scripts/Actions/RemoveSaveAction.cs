/*
 * A menu action that deletes the player's saved data through PlayerData.
 */
using UnityEngine;

public class RemoveSaveAction : MenuAction {

    public override void execute() {
        base.execute();
        PlayerData.instance.removeSave();
    }

}
