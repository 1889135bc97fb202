/*
 * Menu action that runs the base MenuAction behaviour and then has PlayerData reload the last
 * checkpoint.
 */
using UnityEngine;

public class ReloadCheckpointAction : MenuAction
{
    public override void execute()
    {
        base.execute();
        PlayerData.instance.loadLastCheckpoint();
    }
}
