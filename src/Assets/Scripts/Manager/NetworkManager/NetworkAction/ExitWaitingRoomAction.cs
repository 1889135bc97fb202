/*
 * Removes the player from the server waiting room, relaying success or failure.
 */
using UnityEngine;

public class ExitWaitingRoomAction : NetworkAction {

	public override void execute() {
		base.execute();
		AsynchronousNetworkManager.instance.exitWaitingRoom(onSuccess.Invoke, onFailure.Invoke);
	}
}
