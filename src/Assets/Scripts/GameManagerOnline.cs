/*
 * Networked two-player variant backed by AsynchronousNetworkManager. A new game opens the room,
 * saves network data and queues the first online button update. A resumed game requests every
 * punchline played so far; onRetrievePunchlines parses them into receivedPunchlines, and
 * duringRetrievingEndTurn consumes them until none are left. In normal turns, each non-neutral
 * punchline ID is sent through onSwitchTurn, and the network state switches whenever the local
 * players switch. interruption shows a popup saying the partner has left, unless the game has
 * ended or only neutral punchlines remain.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameManagerOnline : GameManager
{
	private NetworkReceiver _receiver;

	protected override void Awake()
	{
		base.Awake();

		_online = true;

		// This runs in Awake, before Start picks a new game or retrieval, so retrieveGame later
		// replaces this seed with PlayerData's.
		UnityEngine.Random.seed = AsynchronousNetworkManager.instance.seed;
	}

	protected override void startNewGame()
	{
		base.startNewGame();

		AsynchronousNetworkManager.instance.isClosed = false;

		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "firstOnlineUpdate");
		NetworkDataManager.instance.save();

		_receiver = FindObjectOfType<NetworkReceiver>();
	}

	protected override void retrieveGame()
	{
		base.retrieveGame();

		_receiver = FindObjectOfType<NetworkReceiver>();

		// Both callbacks go to onRetrievePunchlines. An empty response text there leads to
		// interruption.
		AsynchronousNetworkManager.instance.retrievePunchlinesFromStart(onRetrievePunchlines, onRetrievePunchlines);
	}

	protected override void onRetrievePunchlines()
	{
		base.onRetrievePunchlines();

		if (string.IsNullOrEmpty(AsynchronousNetworkManager.instance.text))
		{
			interruption();
			return;
		}

		// The text is a list of IDs separated by commas, and the loop skips the last entry. For
		// example, "4,7,12," splits into four parts and adds 4, 7 and 12.
		string[] ids = AsynchronousNetworkManager.instance.text.Split(',');
		// The replay starts from player01's turn with the end flag cleared.
		_currentPlayer = _player01;
		_otherPlayer = _player02;
		_end = false;

		for (int i = 0; i < ids.Length - 1; i++)
		{
			int n = -1;
			int.TryParse(ids[i], out n);
			if (n == -1)
			{
				continue;
			}

			receivedPunchlines.Add(n);
		}

		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "firstOnlineUpdate");
	}

	public override void basicEndTurn(Punchline p)
	{
		base.basicEndTurn(p);

		bool emptyChoice = ButtonsManager.instance.nextTurnIsEmpty();
		bool hasToWaitForClic = FlowMessage.lastMessage == null ? false : (FlowMessage.lastMessage.isPicture() || FlowMessage.lastMessage.isNeutralMessage()) && !emptyChoice;
		if (hasToWaitForClic)
		{
			Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "onlineUpdate", null, Delayer.Mode.Input);
		}
		else
		{
			Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "onlineUpdate");
		}

		if (FlowMessage.lastMessage != null)
		{
			Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeScrollRect");
		}

		// Neutral punchlines are neither sent nor matched against a received ID.
		if (!p.isNeutral)
		{
			AsynchronousNetworkManager.instance.onSwitchTurn(SearchEngine.instance.getPunchlineID(p));

			// A pending received ID is consumed. If none is pending and the room is closed,
			// interruption is queued instead.
			if (receivedPunchlines.Count > 0)
			{
				receivedPunchlines.RemoveAt(0);
			}
			else if (AsynchronousNetworkManager.instance.isClosed)
			{
				Delayer.instance.addMethodToWaitList<GameManager>(GameManager.instance, "interruption");
			}
		}

		// switchState mirrors the local player switch so both stay aligned.
		if (_switchPlayers)
		{
			AsynchronousNetworkManager.instance.switchState();
		}

		NetworkDataManager.instance.save();
	}

	public override void duringRetrievingEndTurn(Punchline p)
	{
		base.duringRetrievingEndTurn(p);

		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "onlineUpdate");

		// Consuming the last received ID ends the replay: retrieving goes off, basic end turns
		// resume, and onEndRetrieving lets listeners such as EventsManager apply what they stored.
		if (!p.isNeutral && receivedPunchlines.Count > 0)
		{
			receivedPunchlines.RemoveAt(0);
			if (receivedPunchlines.Count == 0)
			{
				ValuesManager.instance.retrieving = false;
				_endTurnType = EndTurnType.BASIC;
				Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeScrollRect");

				if (onEndRetrieving != null)
				{
					onEndRetrieving.Invoke();
				}
			}
		}

		if (_switchPlayers)
		{
			AsynchronousNetworkManager.instance.switchState();
		}
	}

	public override void launchEnd()
	{
		base.launchEnd();

		AsynchronousNetworkManager.instance.closeRoom(null, null);
	}

	public override void interruption()
	{
		base.interruption();

		// If the game has ended or only neutral punchlines are left, a departure needs no popup.
		if (_end || onlyNeutralsLeft)
		{
			return;
		}

		InGamePopup.instance.display("Sorry, your partner has left.", InGamePopup.Mode.Validation, null, ApplicationManager.instance.reset);
		AsynchronousNetworkManager.instance.reset();
	}

	public override bool isThisPlayerTurn()
	{
		if (AsynchronousNetworkManager.instance.isFirstPlayer)
		{
			return _currentPlayer == _player01;
		}
		else
		{
			return _currentPlayer == _player02;
		}
	}

	public override bool isFirstPlayer()
	{
		return AsynchronousNetworkManager.instance.isFirstPlayer;
	}

	public override void otherPlayerTurn()
	{
		base.otherPlayerTurn();
		// Requires _receiver, which only startNewGame or retrieveGame looks up.
		_receiver.startReceiving();
	}
}
