/*
 * Keeps the solo save state: the seed, the story file name and the ordered list of played
 * punchline IDs, written with DataManager under persistentDataPath. gameState.save is the live
 * save, and checkpoints are copies under other names. Loading a checkpoint overwrites
 * gameState.save with it. checkFiles runs at startup and on scene loads that are solo or have no
 * GameManager; it sets ValuesManager's file to load and its retrieving flag according to whether
 * gameState.save is readable.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GameStateSave
{
	/// <summary>
	/// The UnityEngine.Random seed at game start, which GameManager restores on retrieval.
	/// </summary>
	public int seed;
	public string fileName;
	public List<int> punchlinesID;

	public GameStateSave()
	{
		punchlinesID = new List<int>();
	}
}

public class PlayerData : MonoBehaviour
{
	private static PlayerData _instance;

	private GameStateSave _state;
	[HideInInspector]
	public string checkpointToLoad = "checkpoint";

	/// <summary>
	/// Empty until a checkpoint is created or set, and cleared on every scene load.
	/// </summary>
	private string _lastCheckpoint = string.Empty;

	public static PlayerData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayerData>();
				if (_instance == null)
				{
					GameObject go = new GameObject("[PLAYER_DATA]");
					_instance = go.AddComponent<PlayerData>();
				}
			}

			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		_state = new GameStateSave();
	}

	void Start()
	{
		checkFiles();
	}

	void OnLevelWasLoaded(int level)
	{
		GameManager game = FindObjectOfType<GameManager>();
		if (game == null || game.solo)
			checkFiles();
		else if (!game.online)
			ValuesManager.instance.retrieving = false;
		_lastCheckpoint = string.Empty;
	}

	private void checkFiles()
	{
		ValuesManager.instance.retrieving = false;
		ValuesManager.instance.settings.fileToLoad = ValuesManager.instance.settings.currentFile;

		if (!File.Exists(Application.persistentDataPath + "/gameState.save"))
		{
			return;
		}

		// An unreadable file resets the state and leaves retrieving false.
		if (!DataManager.LoadBinaryData<GameStateSave>(Application.persistentDataPath + "/gameState.save", out _state))
		{
			_state = new GameStateSave();
			return;
		}
		if (string.IsNullOrEmpty(_state.fileName))
		{
			// Default story file for a save that has no file name.
			_state.fileName = "OTC_1-0";
		}
		ValuesManager.instance.settings.fileToLoad = _state.fileName;
		ValuesManager.instance.retrieving = true;
		checkpointToLoad = "checkpoint";
	}

	public void setSeed(int seed)
	{
		_state.seed = seed;
	}

	public int getSeed()
	{
		return _state.seed;
	}

	public void updateGameState(int newPunchline)
	{
		_state.punchlinesID.Add(newPunchline);
		// Each recorded punchline also updates fileName to the current file to load.
		_state.fileName = ValuesManager.instance.settings.fileToLoad;
	}

	public List<int> getPunchlines()
	{
		// Returns the same list that gets saved, so any change to it goes into the next save.
		return _state.punchlinesID;
	}

	public void saveGameState()
	{
		DataManager.SaveBinaryData<GameStateSave>(Application.persistentDataPath + "/gameState.save", _state);
	}

	public void removeSave()
	{
		_state = new GameStateSave();

		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/");
		// Deletes gameState.save and every checkpoint save in the folder. A file that fails to
		// delete is skipped without notice.
		FileInfo[] info = dir.GetFiles("*.save");
		foreach (FileInfo f in info)
		{
			try
			{
				File.Delete(f.FullName);
			}
			catch { }
		}
		checkpointToLoad = "checkpoint";
		ValuesManager.instance.settings.fileToLoad = ValuesManager.instance.settings.currentFile;
		ValuesManager.instance.retrieving = false;
	}

	public void createCheckpointAtTheEndOfTurn(string checkpointName)
	{
		// Waits until the end of the frame, then queues createCheckpoint on the Delayer, so the
		// snapshot is taken when the Delayer runs it rather than now.
		StartCoroutine(waitForTheEndOfTurn(checkpointName));
	}

	public void createCheckpoint(string checkpointName)
	{
		DataManager.SaveBinaryData<GameStateSave>(Application.persistentDataPath + "/" + checkpointName + ".save", _state);
		_lastCheckpoint = checkpointName;
	}

	public void setLastCheckpoint(string checkpointName)
	{
		_lastCheckpoint = checkpointName;
	}

	private IEnumerator waitForTheEndOfTurn(string checkpointName)
	{
		yield return new WaitForEndOfFrame();

		Delayer.instance.addMethodToWaitList<PlayerData>(instance, "createCheckpoint", new object[] { checkpointName });
	}

	public void loadCheckpoint()
	{
		// On failure, all saves are wiped through removeSave. On success, the checkpoint becomes
		// the live save that the next start retrieves from.
		if (!DataManager.LoadBinaryData<GameStateSave>(Application.persistentDataPath + "/" + checkpointToLoad + ".save", out _state))
		{
			removeSave();
			return;
		}

		DataManager.SaveBinaryData<GameStateSave>(Application.persistentDataPath + "/gameState.save", _state);
	}

	public void loadLastCheckpoint()
	{
		if (!DataManager.LoadBinaryData<GameStateSave>(Application.persistentDataPath + "/" + _lastCheckpoint + ".save", out _state))
		{
			removeSave();
			return;
		}

		DataManager.SaveBinaryData<GameStateSave>(Application.persistentDataPath + "/gameState.save", _state);
	}
}
