/*
 * Polls the server for a match every loopTime seconds until AsynchronousNetworkManager has a room
 * ID, then fires onSuccess once. Each poll runs on the manager object, so stop halts this loop but
 * not a request already in flight.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class FindPartner : MonoBehaviour {

	public float loopTime = 30.0f;
	// EVENTS
	
	[Header("Events")]
	public UnityEvent onSuccess = new UnityEvent();

	// METHODS

	public void start() {
		StartCoroutine("findPartner");
	}

	public void stop() {
		StopCoroutine("findPartner");
	}

	private IEnumerator findPartner() {
		bool done = false;
		do {
			yield return AsynchronousNetworkManager.instance.StartCoroutine("findPartnerCoroutine");
			if (AsynchronousNetworkManager.instance.roomID == -1) {
				yield return new WaitForSeconds(loopTime);
			}
			else {
				done = true;
			}
		} while (done == false);
		onSuccess.Invoke();
	}
}
