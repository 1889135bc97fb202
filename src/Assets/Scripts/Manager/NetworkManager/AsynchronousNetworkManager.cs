/*
 * Singleton that talks to the game server over HTTP with WWW requests run as coroutines, and keeps
 * the online session: player ID, room ID, turn order, shared seed and whether this client sends or
 * receives. Each method taking onSuccess and onFailure stores them in shared fields, starts a
 * coroutine by name, and on completion calls one through executeCallbackSuccess or
 * executeCallbackFailure. Saved values come in through loadData and leave through
 * NetworkDataManager.save, which reads this object's properties. The object survives scene loads.
 */
using UnityEngine;
using System;
using System.Collections;

public class AsynchronousNetworkManager : MonoBehaviour {

	private static AsynchronousNetworkManager _instance;

	/// <summary>
	/// -1 in either ID means none assigned yet; FindPartner, LoadNetworkDataAction and
	/// ServerDisconnectionAction test roomID against -1.
	/// </summary>
	private int _roomID = -1;
	private int _playerID = -1;
	private bool _isFirstPlayer;
	private int _seed;
	private NetworkState _state;
	public bool isClosed;

	private string _errorMessage = string.Empty;

	/// <summary>
	/// One shared pair for all requests: starting a new request replaces the callbacks, so a
	/// still-running earlier request reports to the newer caller's handlers.
	/// </summary>
	private Action _onCallbackSuccess;
	private Action _onCallbackFailure;

	private string _text = string.Empty;

	public event Action<NetworkState> eventSwitchNetworkState;
	public event Action eventReset;

	public static AsynchronousNetworkManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AsynchronousNetworkManager>();
				if (_instance == null) {
					GameObject go = new GameObject("[NETWORK_MANAGER]");
					_instance = go.AddComponent<AsynchronousNetworkManager>();
				}
			}
			return _instance;
		}
	}

	public int roomID {
		get { return _roomID; }
	}

	public int playerID {
		get { return _playerID; }
	}

	public bool isFirstPlayer {
		get { return _isFirstPlayer; }
	}

	public int seed {
		get { return _seed; }
	}

	/// <summary>
	/// Listeners of eventSwitchNetworkState are notified only when the value actually changes;
	/// assigning the current state again does nothing.
	/// </summary>
	public NetworkState state {
		get { return _state; }
		set {
			if (_state == value) {
				return;
			}
			_state = value;
			if (eventSwitchNetworkState != null) {
				eventSwitchNetworkState(_state);
			}
		}
	}

	public string errorMessage {
		get { return _errorMessage; }
	}

	public string text {
		get { return _text; }
	}

	private void Awake() {
		if (_instance == null) {
			_instance = this;
		}
		else {
			DestroyImmediate(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Forgets the room but keeps playerID, then saves the cleared state before notifying
	/// eventReset listeners.
	/// </summary>
	public void reset() {
		_roomID = -1;
		isClosed = false;
		NetworkDataManager.instance.save();
		if (eventReset != null) {
			eventReset();
		}
	}

	public void loadData(NetworkData data) {
		if (data == null) {
			return;
		}
		_roomID = data.roomID;
		_playerID = data.playerID;
		_isFirstPlayer = data.isFirstPlayer;
		_seed = data.seed;
	}

	/// <summary>
	/// Nothing is sent while ValuesManager reports a retrieval in progress, and only the Sender
	/// side posts the punchline; the Receiver side does nothing here.
	/// </summary>
	public void onSwitchTurn(int punchlineToSend) {
		if (ValuesManager.instance.retrieving) {
			return;
		}
		switch (state) {
			case NetworkState.Sender: {
				send(punchlineToSend);
			} break;
			case NetworkState.Receiver: {
			} break;
		}
	}

	/// <summary>
	/// Any state other than Receiver becomes Receiver.
	/// </summary>
	public void switchState() {
		if (state == NetworkState.Receiver) {
			state = NetworkState.Sender;
		}
		else {
			state = NetworkState.Receiver;
		}
	}

	/////////////////////////
	// DATA BASE FUNCTIONS //
	/////////////////////////

	public void addNewPlayerToDataBase(Action onSuccess, Action onFailure) {
		_onCallbackSuccess = onSuccess;
		_onCallbackFailure = onFailure;
		// A stored ID is first checked on the server; a fresh registration happens only when there
		// is none or the server says it no longer exists.
		if (playerID == -1) {
			StartCoroutine("addNewPlayerToDataBaseCoroutine");
		}
		else {
			StartCoroutine("findExistingPlayerCoroutine");
		}
	}

	private IEnumerator findExistingPlayerCoroutine() {
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "findExistingPlayer/" + playerID);
		yield return www;
		if (string.IsNullOrEmpty(www.error) == true) {
			bool isExist;
			// The reply must be boolean text such as "True" or "false"; any other text counts as
			// failure.
			if (bool.TryParse(www.text, out isExist) == true) {
				if (isExist) {
					executeCallbackSuccess();
				}
				else {
					StartCoroutine("addNewPlayerToDataBaseCoroutine");
				}
			}
			else {
				executeCallbackFailure();
			}

		}
		else {
			executeCallbackFailure();
		}
	}

	private IEnumerator addNewPlayerToDataBaseCoroutine() {
		WWWForm form = new WWWForm();
		form.AddField("pseudo", "PlayerTest");
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "addnewplayer", form);
		yield return www;
		if( string.IsNullOrEmpty(www.error) == false) {
			_errorMessage = www.error;
			executeCallbackFailure();
		}
		else {
			// The new ID is saved at once so load can restore it on the next launch.
			int.TryParse(www.text, out _playerID);
			NetworkDataManager.instance.save ();
			executeCallbackSuccess();
		}
	}

	public void removePlayerFromDataBase(Action onSuccess, Action onFailure) {
		_onCallbackSuccess = onSuccess;
		_onCallbackFailure = onFailure;
		// With no player ID there is nothing to delete on the server, so any pending registration
		// coroutine is stopped and success is reported at once.
		if (_playerID == -1) {
			StopCoroutine("addNewPlayerToDataBaseCoroutine");
			executeCallbackSuccess();
		}
		else {
			StartCoroutine("removePlayerFromDataBaseCoroutine");
		}
	}

	private IEnumerator removePlayerFromDataBaseCoroutine() {
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "removeplayer/" + _playerID);
		yield return www;
		if (string.IsNullOrEmpty(www.error) == false) {
			executeCallbackFailure();
		}
		else {
			reset();
			executeCallbackSuccess();
		}
	}

	public void enterWaitingRoom(Action onSuccess, Action onFailure) {
		_onCallbackSuccess = onSuccess;
		_onCallbackFailure = onFailure;
		StartCoroutine("enterWaitingRoomCoroutine");
	}

	private IEnumerator enterWaitingRoomCoroutine() {
		WWWForm form = new WWWForm();
		form.AddField("file_version", ValuesManager.instance.settings.fileToLoad);
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "enterwaitingroom/" + _playerID, form);
		yield return www;
		if (string.IsNullOrEmpty(www.error) == false) {
			executeCallbackFailure();
		}
		else {
			executeCallbackSuccess();
		}

	}

	public void exitWaitingRoom(Action onSuccess, Action onFailure) {
		_onCallbackSuccess = onSuccess;
		_onCallbackFailure = onFailure;
		StartCoroutine("exitWaitingRoomCoroutine");
	}

	private IEnumerator exitWaitingRoomCoroutine() {
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "exitwaitingroom/" + playerID);
		yield return www;
		if (string.IsNullOrEmpty(www.error) == false) {
			executeCallbackFailure();
		}
		else {
			executeCallbackSuccess();
		}
	}

	/// <summary>
	/// Public so FindPartner can start it by name on this object; it has no callbacks and reports
	/// only through side effects. A reply like "True|12|False|345" sets roomID 12, isFirstPlayer
	/// false and seed 345, clears the retrieving flag and makes this client the Receiver; a false
	/// flag, fewer than four parts or an HTTP error leaves roomID unchanged.
	/// </summary>
	public IEnumerator findPartnerCoroutine() {
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "findpartner/" + _playerID);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			string[] responseParts = www.text.Split('|');
			bool success;
			if (responseParts.Length >= 4 && bool.TryParse(responseParts[0], out success) && success == true) {
				int.TryParse(responseParts[1], out _roomID);
				bool.TryParse(responseParts[2], out _isFirstPlayer);
				int.TryParse(responseParts[3], out _seed);
				ValuesManager.instance.retrieving = false;
				if (_isFirstPlayer) {
					state = NetworkState.Sender;
				}
				else {
					state = NetworkState.Receiver;
				}
			}
		}
	}

	public void closeRoom(Action onSuccess, Action onFailure) {
		_onCallbackSuccess = onSuccess;
		_onCallbackFailure = onFailure;
		StartCoroutine("closeRoomCoroutine");
	}

	private IEnumerator closeRoomCoroutine() {
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "close/" + roomID);
		yield return www;
		if(string.IsNullOrEmpty(www.error)) {
			// reset clears the room and saves before the success callback runs.
			reset();
			executeCallbackSuccess();
		}
		else {
			executeCallbackFailure();
		}
	}

	///////////////
	// NETWORK STUFF //
	///////////////

	public void send(int punchlineToSend) {
		StartCoroutine(sendCoroutine(punchlineToSend));
	}

	/// <summary>
	/// The reply and any error are ignored.
	/// </summary>
	private IEnumerator sendCoroutine(int punchlineToSend) {
		WWWForm form = new WWWForm();
		form.AddField("playerID", playerID);
		form.AddField("punchline", punchlineToSend);
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "send/" + roomID, form);
		yield return www;
	}

	/// <summary>
	/// onEnd gets the raw reply only when the request succeeded, so on error no call is made at
	/// all.
	/// </summary>
	public IEnumerator receiveCoroutine(Action<string> onEnd) {
		WWWForm form = new WWWForm();
		form.AddField("playerID", playerID);
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "receive/" + roomID, form);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && onEnd != null) {
			onEnd(www.text);
		}
	}

	public void retrievePunchlinesFromStart(Action onSuccess, Action onFailure) {
		_onCallbackSuccess = onSuccess;
		_onCallbackFailure = onFailure;
		StartCoroutine("retrievePunchlinesFromStartCoroutine");
	}

	private IEnumerator retrievePunchlinesFromStartCoroutine() {
		WWWForm form = new WWWForm();
		form.AddField("playerID", playerID);
		WWW www = new WWW(ValuesManager.instance.fullserverURL + "retrieve/" + roomID, form);
		yield return www;
		if( string.IsNullOrEmpty(www.error) ) {
			// The literal reply "deleted" still counts as success but leaves text null and state
			// unchanged; any other reply is kept in text and restores the sender or receiver role
			// from isFirstPlayer.
			if (www.text == "deleted") {
				_text = null;
			}
			else {
				_text = www.text;
				if (_isFirstPlayer) {
					state = NetworkState.Sender;
				}
				else {
					state = NetworkState.Receiver;
				}
			}
			executeCallbackSuccess();
		}
		else {
			// text is null both after "deleted" and after an HTTP error; which callback fires
			// tells them apart.
			_text = null;
			executeCallbackFailure();
		}
	}

	/// <summary>
	/// Null callbacks are skipped, so passing null for either handler is allowed.
	/// </summary>
	private void executeCallbackSuccess() {
		if (_onCallbackSuccess != null) {
			_onCallbackSuccess();
		}
	}

	private void executeCallbackFailure() {
		if (_onCallbackFailure != null) {
			_onCallbackFailure();
		}
	}

}
