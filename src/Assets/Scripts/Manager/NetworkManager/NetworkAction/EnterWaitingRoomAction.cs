/*
 * Puts the player in the server waiting room, relaying success or failure.
 */
using UnityEngine;

public class EnterWaitingRoomAction : NetworkAction {

	public override void execute() {
		base.execute();
		AsynchronousNetworkManager.instance.enterWaitingRoom(onSuccess.Invoke, onFailure.Invoke);
	}
}
