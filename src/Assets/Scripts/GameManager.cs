/*
 * Base turn controller shared by the offline, online and solo modes: it owns the two PlayerInfo
 * objects, tracks which one is current, and holds the end and retrieving-related flags. Start
 * waits until the end of the first frame. It then either begins a new game, storing the current
 * Random seed in PlayerData, or replays a saved one, restoring that seed so the same random
 * choices recur. On each turn, switchTurn queues readPunchline on the Delayer and then an end-turn
 * handler chosen by endTurnType. Subclasses extend those handlers to update buttons, networking or
 * saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class GameManager : MonoBehaviour
{
	protected static GameManager _instance;

	protected PlayerInfo _player01;
	protected PlayerInfo _player02;
	protected PlayerInfo _currentPlayer;
	protected PlayerInfo _otherPlayer;
	protected PlayerInfo _offlinePlayer;
	[HideInInspector]
	public Punchline selectedPunchline;
	[HideInInspector]
	public bool onlyNeutralsLeft;

	protected bool _switchPlayers = true;
	protected bool _end;
	protected bool _online;
	protected bool _solo;
	protected EndTurnType _endTurnType;

	/// <summary>
	/// onRetrieving fires before the replay starts. Subclasses raise onEndRetrieving once the last
	/// saved punchline has been replayed.
	/// </summary>
	public UnityEvent onRetrieving = new UnityEvent();
	public UnityEvent onEndRetrieving = new UnityEvent();
	/// <summary>
	/// IDs of punchlines still to replay. Subclasses consume them from the front as turns end. The
	/// list is created in Awake.
	/// </summary>
	private List<int> _receivedPunchlines;

	public static GameManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("[GAME_MANAGER]");
					_instance = go.AddComponent<GameManager>();
				}
			}

			return _instance;
		}
	}

	public PlayerInfo player01
	{
		get
		{
			return _player01;
		}
	}

	public PlayerInfo player02
	{
		get
		{
			return _player02;
		}
	}

	public PlayerInfo currentPlayer
	{
		get
		{
			return _currentPlayer;
		}
	}

	public PlayerInfo otherPlayer
	{
		get
		{
			return _otherPlayer;
		}
	}

	public PlayerInfo offlinePlayer
	{
		get
		{
			return _offlinePlayer;
		}
	}

	public bool end
	{
		get
		{
			return _end;
		}
	}

	public bool online
	{
		get
		{
			return _online;
		}
	}

	public bool solo
	{
		get
		{
			return _solo;
		}
	}

	public EndTurnType endTurnType
	{
		get
		{
			return _endTurnType;
		}
		set
		{
			_endTurnType = value;
		}
	}

	public List<int> receivedPunchlines
	{
		get
		{
			return _receivedPunchlines;
		}
	}

	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			DestroyImmediate(this);
			return;
		}

		_receivedPunchlines = new List<int>();
	}

	IEnumerator Start()
	{
		// Waiting until the end of the first frame places game setup after the Start of the other
		// objects in the scene.
		yield return new WaitForEndOfFrame();

		if (ValuesManager.instance.retrieving)
		{
			if (onRetrieving != null)
			{
				onRetrieving.Invoke();
			}

			// One frame passes between the onRetrieving listeners and retrieveGame.
			yield return null;

			retrieveGame();
		}
		else
		{
			startNewGame();
		}
	}

	protected virtual void startNewGame()
	{
		// Saving the seed at the start of the game lets retrieveGame reproduce the same random
		// sequence later.
		PlayerData.instance.setSeed(UnityEngine.Random.seed);
		setup();

		_currentPlayer = _player01;
		_otherPlayer = _player02;
	}

	protected virtual void retrieveGame()
	{
		UnityEngine.Random.seed = PlayerData.instance.getSeed();
		setup();
		// During replay, turns end in duringRetrievingEndTurn instead of basicEndTurn until a
		// subclass switches back to BASIC.
		_endTurnType = EndTurnType.DURING_RETRIEVING;
	}

	private void setup()
	{
		createPlayers();
		_end = false;
		TextReader.instance.setUp();
		CodedWordsManager.instance.loadWords();
		ButtonsManager.instance.createButtons();
	}

	protected virtual void onRetrievePunchlines() { }

	/// <summary>
	/// Expects two tag strings separated by a pipe, as in "a|b". Any other count, such as "a|b|c",
	/// leaves both players' tags unchanged.
	/// </summary>
	private void updateTags(string tags)
	{
		string[] tagsArray = tags.Split('|');

		if (tagsArray.Length != 2)
		{
			return;
		}

		player01.setTags(tagsArray[0]);
		player02.setTags(tagsArray[1]);
	}

	protected virtual void createPlayers()
	{
		_player01 = new PlayerInfo();
		_player02 = new PlayerInfo();
	}

	public virtual void switchTurn()
	{
		TextUpdater.instance.activateOtherPlayerTurnFeedback(false);

		Delayer.Mode mode;
		float time;

		// During replay the read is queued with zero delay so the saved game fast-forwards.
		// Otherwise the selected punchline chooses the Delayer mode and time.
		if (ValuesManager.instance.retrieving)
		{
			time = 0f;
			mode = Delayer.Mode.Time;
		}
		else
		{
			mode = selectedPunchline.getDelayerMode(out time);
		}

		// The Delayer calls methods by their string names, so renaming readPunchline, basicEndTurn
		// or duringRetrievingEndTurn breaks these queued calls.
		Delayer.instance.addMethodToWaitList<GameManager>(instance, "readPunchline", new object[] { selectedPunchline }, mode, time);

		switch (_endTurnType)
		{
			case EndTurnType.BASIC:
				Delayer.instance.addMethodToWaitList<GameManager>(instance, "basicEndTurn", new object[] { selectedPunchline });
				break;
			case EndTurnType.DURING_RETRIEVING:
				Delayer.instance.addMethodToWaitList<GameManager>(instance, "duringRetrievingEndTurn", new object[] { selectedPunchline });
				break;
			// Any other EndTurnType queues no end-turn handler, so the players are not switched
			// that turn.
			default:
				break;
		}
	}

	public void readPunchline(Punchline p)
	{
		if (p == null)
		{
			return;
		}

		// Resetting the flag before read lets the punchline call
		// dontSwitchPlayersAtTheEndOfTheTurn while it is being read, which keeps the same player
		// for the next turn.
		_switchPlayers = true;
		p.read();
	}

	public virtual void basicEndTurn(Punchline p)
	{
		if (_switchPlayers)
		{
			switchPlayers();
		}

		if (_end)
		{
			TextUpdater.instance.activateResetButton();
		}
	}

	public virtual void duringRetrievingEndTurn(Punchline p)
	{
		if (_switchPlayers)
		{
			switchPlayers();
		}
	}

	public void switchPlayers()
	{
		// If the current player is anything other than player01, including null, player01 becomes
		// current.
		if (_currentPlayer == _player01)
		{
			_currentPlayer = _player02;
			_otherPlayer = _player01;
		}
		else
		{
			_currentPlayer = _player01;
			_otherPlayer = _player02;
		}
	}

	public void dontSwitchPlayersAtTheEndOfTheTurn()
	{
		_switchPlayers = false;
	}

	public virtual void interruption() { }

	public virtual void launchEnd()
	{
		_end = true;
		Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "activateResetButton");
		Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeScrollRect");
	}

	/// <summary>
	/// The base versions treat every turn as this player's and this player as the first one.
	/// Subclasses narrow both.
	/// </summary>
	public virtual bool isThisPlayerTurn()
	{
		return true;
	}

	public virtual bool isFirstPlayer()
	{
		return true;
	}

	public bool isFirstPlayerTurn()
	{
		return _currentPlayer == _player01;
	}

	public virtual void otherPlayerTurn()
	{
		Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "activateOtherPlayerTurnFeedback", new object[] { true });
	}

	public bool isLastReceivedPunchline()
	{
		// True when exactly one ID remains in the replay list.
		return _receivedPunchlines.Count == 1;
	}
}
