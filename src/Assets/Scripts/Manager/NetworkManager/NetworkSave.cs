/*
 * Keeps the online session and the server URL in two binary files under
 * Application.persistentDataPath so an unfinished game can be resumed. save snapshots
 * AsynchronousNetworkManager through NetworkData and writes roomID, playerID, isFirstPlayer and
 * seed in that order. load reads them back in the same order and hands them to the manager's
 * loadData. saveServerURL and loadServerURL do the same for ValuesManager.serverURL as one
 * length-prefixed string.
 */
using UnityEngine;
using System.IO;

public class NetworkDataManager : MonoBehaviour {

	private static NetworkDataManager _instance;
	
	public static NetworkDataManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<NetworkDataManager>();
				if (_instance == null) {
					GameObject go = new GameObject("[NETWORK_MANAGER]");
					_instance = go.AddComponent<NetworkDataManager>();
				}
			}
			return _instance;
		}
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

	public void save() {
		FileStream file = File.Create(Application.persistentDataPath + "/networkData.dat");
		NetworkData data = new NetworkData(AsynchronousNetworkManager.instance);
		BinaryWriter writer = new BinaryWriter(file);
		writer.Write(data.roomID);
		writer.Write(data.playerID);
		writer.Write(data.isFirstPlayer);
		writer.Write(data.seed);
		writer.Close();
	}

	public void load() {
		if (File.Exists(Application.persistentDataPath + "/networkData.dat")) {
			FileStream file = File.Open(Application.persistentDataPath + "/networkData.dat", FileMode.Open);
			BinaryReader reader = new BinaryReader(file);
			try {
				// Arguments are evaluated left to right, matching the write order; a file too
				// short throws EndOfStreamException, an IOException, which is logged instead of
				// applying partial data.
				NetworkData data = new NetworkData(reader.ReadInt32(), reader.ReadInt32(), reader.ReadBoolean());
				data.seed = reader.ReadInt32();
				AsynchronousNetworkManager.instance.loadData(data);
			}
			catch (IOException e) {
				Debug.LogError(e.Message);
			}
			reader.Close();
		}
	}

	public void saveServerURL() {
		FileStream file = File.Create(Application.persistentDataPath + "/server.dat");
		BinaryWriter writer = new BinaryWriter(file);
		// A null URL is stored as an empty string since BinaryWriter.Write(string) rejects null.
		writer.Write(ValuesManager.instance.serverURL ?? string.Empty);
		writer.Close();
	}

	public void loadServerURL() {
		if (File.Exists(Application.persistentDataPath + "/server.dat")) {
			FileStream file = File.Open(Application.persistentDataPath + "/server.dat", FileMode.Open);
			BinaryReader reader = new BinaryReader(file);
			try {
				ValuesManager.instance.serverURL = reader.ReadString();
			}
			catch (IOException e) {
				Debug.LogError(e.Message);
			}
			reader.Close();
		}
	}

}

[System.Serializable]
public class NetworkData {
	public int roomID;
	public int playerID;
	public bool isFirstPlayer;
	public int seed;
	
	/// <summary>
	/// seed starts at 0 here; load sets it afterwards.
	/// </summary>
	public NetworkData (int roomIDValue, int playerIDValue, bool isFirstPlayerValue) {
		roomID = roomIDValue;
		playerID = playerIDValue;
		isFirstPlayer = isFirstPlayerValue;
		seed = 0;
	}

	public NetworkData (AsynchronousNetworkManager instance) {
		roomID = instance.roomID;
		playerID = instance.playerID;
		isFirstPlayer = instance.isFirstPlayer;
		seed = instance.seed;
	}
}
