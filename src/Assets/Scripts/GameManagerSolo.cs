/*
 * Single-player variant that never switches players and keeps its progress in PlayerData. Each
 * basic turn queues soloUpdate, either waiting for input or after the settings delay, and saves
 * the IDs of non-neutral punchlines. On retrieval, the saved IDs are copied into
 * receivedPunchlines, and duringRetrievingEndTurn consumes one for each non-neutral punchline.
 * When none are left or the game has ended, it swaps the last queued quick update for a delayed
 * one and raises onEndRetrieving. launchEnd restores the checkpoint save.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameManagerSolo : GameManager
{
	protected override void Awake()
	{
		base.Awake();

		_solo = true;
	}

	protected override void startNewGame()
	{
		base.startNewGame();

		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "firstSoloUpdate");
	}

	protected override void retrieveGame()
	{
		base.retrieveGame();

		_currentPlayer = _player01;
		_otherPlayer = _player02;

		for (int i = 0; i < PlayerData.instance.getPunchlines().Count; i++)
		{
			receivedPunchlines.Add(PlayerData.instance.getPunchlines()[i]);
		}

		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "firstSoloUpdate");
	}

	public override void basicEndTurn(Punchline p)
	{
		// Must come before the base call so that its switch check sees false, since readPunchline
		// had set the flag to true.
		dontSwitchPlayersAtTheEndOfTheTurn();

		base.basicEndTurn(p);

		bool emptyChoice = ButtonsManager.instance.nextTurnIsEmpty();
		bool hasToWaitForClic = FlowMessage.lastMessage == null ? false : (FlowMessage.lastMessage.isPicture() || FlowMessage.lastMessage.isNeutralMessage()) && !emptyChoice;
		Delayer.Mode mode = hasToWaitForClic ? Delayer.Mode.Input : Delayer.Mode.Time;
		// With no choices the delay is 0; otherwise it is the settings delay, used as a duration
		// in Time mode.
		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "soloUpdate", null, mode, emptyChoice ? 0f : ValuesManager.instance.settings.delayBetweenActions);

		if (!TextUpdater.instance.isEmpty())
		{
			Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeScrollRect");
		}

		ValuesManager.instance.retrieving = false;

		// Records the ID in the live save and writes it to disk straight away.
		if (!selectedPunchline.isNeutral)
		{
			PlayerData.instance.updateGameState(SearchEngine.instance.getPunchlineID(selectedPunchline));
			PlayerData.instance.saveGameState();
		}
	}

	public override void duringRetrievingEndTurn(Punchline p)
	{
		base.duringRetrievingEndTurn(p);

		Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "soloUpdate");

		if (!p.isNeutral && receivedPunchlines.Count > 0)
		{
			receivedPunchlines.RemoveAt(0);
			if (receivedPunchlines.Count == 0 || _end)
			{
				ValuesManager.instance.retrieving = false;
				_endTurnType = EndTurnType.BASIC;
				// Takes back the soloUpdate queued just above and replaces it with the sequence
				// below, which waits delayBetweenActions.
				Delayer.instance.removeLastMethod();
				Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeAndReplaceScrollRect");
				Delayer.instance.addMethodToWaitList<ButtonsManager>(ButtonsManager.instance, "soloUpdate", null, Delayer.Mode.Time, ValuesManager.instance.settings.delayBetweenActions);
				Delayer.instance.addMethodToWaitList<TextUpdater>(TextUpdater.instance, "resizeScrollRect");

				if (onEndRetrieving != null)
				{
					onEndRetrieving.Invoke();
				}
			}
		}
	}

	public override void launchEnd()
	{
		base.launchEnd();

		// On end, the checkpointToLoad save is copied over gameState.save, so the next retrieval
		// starts from that checkpoint.
		PlayerData.instance.loadCheckpoint();
	}
}
