/*
 * Local two-player variant. The player selected in ValuesManager is the local one, and
 * isThisPlayerTurn compares the current player with that player. After each normal turn,
 * ButtonsManager is refreshed in its debug or offline form and the retrieving flag is cleared.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameManagerOffline : GameManager
{
	protected override void startNewGame()
	{
		base.startNewGame();

		if (ValuesManager.instance.debugMode)
		{
			Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "firstDebugModeUpdate");
		}
		else
		{
			Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "firstOfflineUpdate");
		}
	}

	protected override void createPlayers()
	{
		base.createPlayers();

		// isPlayer01 decides which of the two new PlayerInfo objects is the local player.
		_offlinePlayer = ValuesManager.instance.isPlayer01() ? _player01 : _player02;
	}

	public override void basicEndTurn(Punchline p)
	{
		base.basicEndTurn(p);

		// If the last flow message is a picture or a neutral message, the next button update waits
		// for input, unless the next turn offers no choices. With no last message it never waits.
		bool hasToWaitForClic = FlowMessage.lastMessage == null ? false : (FlowMessage.lastMessage.isPicture() || FlowMessage.lastMessage.isNeutralMessage()) && !ButtonsManager.instance.nextTurnIsEmpty();
		string functionName = ValuesManager.instance.debugMode ? "debugModeUpdate" : "offlineUpdate";
		if (hasToWaitForClic)
		{
			Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, functionName, null, Delayer.Mode.Input);
		}
		else
		{
			Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, functionName);
		}

		if (FlowMessage.lastMessage != null)
		{
			Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeScrollRect");
		}

		// Cleared after every basic turn.
		ValuesManager.instance.retrieving = false;
	}

	public override bool isThisPlayerTurn()
	{
		return _currentPlayer == _offlinePlayer;
	}

	public override bool isFirstPlayer()
	{
		return _offlinePlayer == _player01;
	}
}
