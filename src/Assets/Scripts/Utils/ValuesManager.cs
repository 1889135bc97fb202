/*
 * A persistent singleton holding shared runtime values: the settings asset, debug mode, the
 * current player, a retrieving flag and the server address. From the address and the version it
 * builds the versioned server URL.
 */
using UnityEngine;

public class ValuesManager : MonoBehaviour {

    private static ValuesManager _instance;

    public enum Players {
        Player01,
        Player02
    }

    public ValuesManagerSettings settings;

    [HideInInspector] public bool debugMode;
    [HideInInspector] public Players player;
    [HideInInspector] public bool retrieving;

    [Header("Network")]
    public string serverURL = "http://localhost/";
    [SerializeField] private string _serverVersion = "1-0-0";

    /****************/

    public static ValuesManager instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<ValuesManager>();

                if(_instance == null) {
                    var obj = new GameObject("[VALUES_MANAGER]");
                    _instance = obj.AddComponent<ValuesManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Prefixes the stored version, so "1-0-0" becomes "v-1-0-0".
    /// </summary>
    public string serverVersion {
        get { return "v-" + _serverVersion; }
    }

    /// <summary>
    /// Appends the version as a path segment: a base ending in "/" plus "v-1-0-0/".
    /// </summary>
    public string fullserverURL {
        get { return serverURL + serverVersion + "/"; }
    }

    void Awake() {
        // A duplicate destroys its whole GameObject, and the survivor is kept across scene loads.
        if (_instance == null) _instance = this;
        else { DestroyImmediate(gameObject); return; }
        DontDestroyOnLoad(gameObject);
    }

    public bool isPlayer01() {
        return player == Players.Player01;
    }

    /// <summary>
    /// 0 maps to Player01 and 1 to Player02.
    /// </summary>
    public void changePlayer(int newPlayer) {
        player = (Players) newPlayer;
    }

}
