/*
 * Base for menu entries; execute does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class MenuAction : MonoBehaviour {
    public virtual void execute()
    {
        return;
    }
}
