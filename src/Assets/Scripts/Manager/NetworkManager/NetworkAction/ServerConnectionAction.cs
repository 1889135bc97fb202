/*
 * Registers or verifies the player on the server, then saves the current server URL for later
 * sessions.
 */
using UnityEngine;

public class ServerConnectionAction : NetworkAction {

	public override void execute () {
		base.execute();
		AsynchronousNetworkManager.instance.addNewPlayerToDataBase(onSuccess.Invoke, onFailure.Invoke);
		NetworkDataManager.instance.saveServerURL ();
	}

}
