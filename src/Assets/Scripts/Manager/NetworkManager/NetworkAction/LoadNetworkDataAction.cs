/*
 * Restores the saved session from disk and, one frame later, resumes an unfinished online game:
 * with a saved room it reloads the server URL, flags retrieval and switches to sceneToLoad before
 * onSuccess; otherwise onFailure fires.
 */
using UnityEngine;
using System.Collections;

public class LoadNetworkDataAction : NetworkAction {

	public string sceneToLoad = "scene-test_online";

	public override void execute () {
		base.execute();
		NetworkDataManager.instance.load();
		StartCoroutine("waitNextFrameCoroutine");
		
	}

	private IEnumerator waitNextFrameCoroutine() {
		yield return null;
		if (AsynchronousNetworkManager.instance.roomID != -1) {
			NetworkDataManager.instance.loadServerURL();
			ValuesManager.instance.retrieving = true;
			ApplicationManager.instance.switchScene(sceneToLoad);
			onSuccess.Invoke();
		}
		else {
			onFailure.Invoke();
		}
	}

}
