/*
 * A menu action, also fired by a quick upward swipe, that ends the Delayer's wait for input, but
 * only once the text view is near its bottom.
 */
using UnityEngine;

public class DelayerInputAction : MenuAction {

    public override void execute() {
        base.execute();

        // Input is ignored unless TextUpdater reports the view is at the bottom within a 0.1
        // tolerance.
        if(!TextUpdater.instance.isAtBottom(0.1f))
            return;

        Delayer.instance.waitForInput(false);
    }

    public void Update() {
        if(Swipe.QuickSwipe(Swipe.Direction.Up)) {
            execute();
        }
    }

}
