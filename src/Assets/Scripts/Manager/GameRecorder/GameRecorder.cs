/*
 * Records a game as a random seed plus the ordered IDs of the punchlines chosen each turn, and
 * replays such a recording by clicking the matching buttons itself. Awake sets up the singleton.
 * When not replaying, it draws a fresh seed for UnityEngine.Random so the same game can be rebuilt
 * later; when replaying, loadData restores the seed and ID list from XML. onEndTurn is the
 * per-turn hook: it appends an ID while recording and consumes one while playing. It switches
 * state to Off once the list runs out or no button matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class GameRecorder : MonoBehaviour {

	public enum State {
		Recording,
		Playing,
		Off
	}

	private static GameRecorder _instance;

	public State state = State.Off;

	public string file;

	private GameObject _record;
	private XMLRecordingData _data;
	private int _current;

	private string _loadedFile;

	public static GameRecorder instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<GameRecorder>();
				if (_instance == null) {
					GameObject go = new GameObject("[GAME_RECORDER]");
					_instance = go.AddComponent<GameRecorder>();
				}
			}
			return _instance;
		}
	}

	public GameObject record {
		get { return _record; }
	}

	private void Awake() {
		if (_instance == null) {
			_instance = this;
		}
		else {
			DestroyImmediate(gameObject);
			return;
		}
		// init values
		state = State.Off;
		_record = GameObject.FindGameObjectWithTag("Record");
		_record.SetActive(false);
		_data = new XMLRecordingData();
		// loading
		if(state == State.Playing && string.IsNullOrEmpty(file)) {
			state = State.Off;
		}
		if ( ! isPlaying()) {
			// Range's integer upper bound is exclusive, so the seed never equals int.MaxValue; the
			// seed is also kept in _data so a saved recording can reseed identically.
			_data.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			UnityEngine.Random.seed = _data.seed;
		}
		else {
			loadData();
		}
	}

	private void Start() {
		_record.SetActive(state == State.Recording);
		_loadedFile = ValuesManager.instance.settings.fileToLoad;
	}

	public void onEndTurn(Punchline p) {
		switch (state) {
			case State.Recording: {
				if(p == null || p.isNeutral) {
					return;
				}
				_data.punchlines.Add(SearchEngine.instance.getPunchlineID(p));
				break;
			}
			case State.Playing: {
				if(ButtonsManager.instance.areButtonsDeactivated()) {
					return;
				}
				bool found = false;
				for (int i = 0; i < ButtonsManager.instance.buttons.Length; ++i) {
					if (!ButtonsManager.instance.buttons[i].isInteractable()) {
						continue;
					}
					// Only an interactable button whose punchline has the same ID as the next
					// recorded entry is clicked; e.g. with recorded IDs [4, 9] and _current 1, the
					// button showing punchline 9 is clicked and _current becomes 2, which ends
					// playback.
					if (SearchEngine.instance.getPunchlineID(ButtonsManager.instance.buttons[i].currentPunchline) != _data.punchlines[_current]) {
						continue;
					}
					ButtonsManager.instance.buttons[i].onClick();
					_current ++;
					found = true;
					if (_current >= _data.punchlines.Count) {
						state = State.Off;
					}
						break;
				}
				if( ! found) {
					state = State.Off;
				}
			} break;
		}
	}

	private void loadData() {
		XmlSerializer serializer = new XmlSerializer(typeof(XMLRecordingData));
		FileStream stream = new FileStream(
			"Assets/Data/Records/" + file + ".xml",
			FileMode.Open);
		XmlReaderSettings settings = new XmlReaderSettings();
		// A null resolver stops the reader from fetching external resources referenced by the XML.
		settings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(stream, settings);
		_data = serializer.Deserialize(reader) as XMLRecordingData;
		stream.Close();
		UnityEngine.Random.seed = _data.seed;
		if(_data.punchlines.Count == 0) {
			state = State.Off;
		}
	}

	public bool isPlaying() {
		return state == State.Playing;
	}
}

public class XMLRecordingData {
	
	public int seed;
	public List<int> punchlines;

	public XMLRecordingData() {
		punchlines = new List<int>();
	}
}
