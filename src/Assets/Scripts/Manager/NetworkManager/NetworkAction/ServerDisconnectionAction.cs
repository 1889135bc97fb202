/*
 * Closes the player's room on the server if one exists; without a room it succeeds immediately.
 */
using UnityEngine;

public class ServerDisconnectionAction : NetworkAction {

	public override void execute() {
		base.execute();
		if(AsynchronousNetworkManager.instance.roomID == -1) {
			onSuccess.Invoke();
		}
		else {
			AsynchronousNetworkManager.instance.closeRoom(onSuccess.Invoke, onFailure.Invoke);
		}
	}
}
