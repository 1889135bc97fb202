/*
 * Polls the server for the opponent's move while this client waits. receiveCoroutine waits
 * secureWaitingTime, then repeats the manager's receive request every loopTime seconds;
 * onReceiveData runs inside each successful request and sets _done to end the loop. Replies are
 * pipe-separated: "end" closes the game, "none|<bool>" updates the closed flag, and "<ids>|<bool>"
 * hands the received punchlines to GameManager and switches the turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkReceiver : MonoBehaviour {

	public float loopTime = 5f;
	public float secureWaitingTime = 1f;

	private bool _done;
	private AsynchronousNetworkManager _instance;

	private bool _canLaunchCoroutine = true;

	private void stopReceiving() {
		_canLaunchCoroutine = false;
		StopCoroutine("receiveCoroutine");
	}

	public void startReceiving() {
		if (_canLaunchCoroutine) {
			StartCoroutine("receiveCoroutine");
		}
	}
	
	private IEnumerator receiveCoroutine() {
		yield return new WaitForSeconds(secureWaitingTime);
		_done = false;
		do {
			yield return AsynchronousNetworkManager.instance.StartCoroutine(AsynchronousNetworkManager.instance.receiveCoroutine(onReceiveData));
			if (!_done) {
				yield return new WaitForSeconds(loopTime);
			}
		} while (_done == false);
	}

	private void onReceiveData(string message) {
		string[] messages = message.Split('|');
		switch (messages[0]) {
			case "end": {
				_done = true;
				AsynchronousNetworkManager.instance.isClosed = true;
				Delayer.instance.addMethodToWaitList(GameManager.instance, "interruption", null, Delayer.Mode.Time, 0.0f, false, 1);
			}
			break;
			case "none": {
				_done = false;
				bool isClosed;
				// A closed room schedules the interruption, but polling goes on since _done stays
				// false.
				if (messages.Length > 1 && bool.TryParse(messages[1], out isClosed)) {
					AsynchronousNetworkManager.instance.isClosed = isClosed;
					if (AsynchronousNetworkManager.instance.isClosed) {
						Delayer.instance.addMethodToWaitList(GameManager.instance, "interruption", null, Delayer.Mode.Time, 0.0f, false, 1);
					}
				}
			}
			break;
			default: {
				bool isClosed = false;
				List<int> ids = new List<int>();
				// E.g. "3,7|false" adds IDs 3 and 7; any part that fails to parse keeps polling
				// without touching the game.
				if (messages.Length < 2 || !bool.TryParse(messages[1], out isClosed) || !tryParsePunchlineIDs(messages[0], ids)) {
					_done = false;
					break;
				}
				_done = true;
				GameManager.instance.receivedPunchlines.AddRange(ids);
				// The selected punchline is the first entry of the whole receivedPunchlines list,
				// not of this batch.
				GameManager.instance.selectedPunchline = SearchEngine.instance.punchlines[GameManager.instance.receivedPunchlines[0]];
				GameManager.instance.switchTurn();
				AsynchronousNetworkManager.instance.isClosed = isClosed;
			}
			break;
		}
	}

	/// <summary>
	/// Every comma-separated entry must be an integer in [0, punchlines.Length); an empty string
	/// fails since its single empty part does not parse.
	/// </summary>
	private static bool tryParsePunchlineIDs(string value, List<int> ids) {
		int count = SearchEngine.instance.punchlines.Length;
		string[] punchlines = value.Split(',');
		for (int i = 0; i < punchlines.Length; ++i) {
			int id;
			if (!int.TryParse(punchlines[i], out id) || id < 0 || id >= count) {
				return false;
			}
			ids.Add(id);
		}
		return ids.Count > 0;
	}

	public void updatePlayersTags(string tags) {
		string[] players = tags.Split('|');
		GameManager.instance.player01.setTags(players[0]);
		GameManager.instance.player02.setTags(players[1]);
	}
}
