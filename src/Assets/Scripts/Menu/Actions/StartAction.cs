/*
 * Start button: loads the scene named by _name for a fresh game, or raises onExistingSave while
 * saved values are being retrieved.
 */
using UnityEngine;
using UnityEngine.Events;

public class StartAction : MenuActionLoadScene
{
    public UnityEvent onExistingSave = new UnityEvent();

    public override void execute()
    {
        if (!ValuesManager.instance.retrieving)
        {
            ApplicationManager.instance.switchScene(_name);
        }
        else
        {
            onExistingSave.Invoke();
        }
    }
}
