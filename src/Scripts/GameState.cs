/*
 * Holds the current game state (in game or in menu) in one shared component and announces entry
 * into each state through two events. Setting currentGameState to a new value raises that value's
 * event before storing it; setting the same value raises nothing. Start repeats the event for the
 * initial state one frame after startup.
 */
using UnityEngine;
using System.Collections;

public class GameStates : MonoBehaviour {
    private static GameStates _instance;

    public event System.Action eventInGame;
    public event System.Action eventInMenu;

    public enum States
    {
        InGame,
        InMenu,
    };

    public States _currentState;

    #region properties

    public static GameStates instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameStates>();
                if (_instance == null)
                {
                    _instance = new GameObject("game_states").AddComponent<GameStates>();
                }
            }
            return _instance;
        }
    }

    public States currentGameState
    {
        get { return _currentState; }
        // Handlers run while _currentState still holds the old state, so they can read the state
        // being left.
        set {
            if (_currentState == value)
            {
                return;
            }
            switch (value)
            {
                case States.InGame:
                    if (eventInGame != null)
                    {
                        eventInGame();
                    }
                    break;
                case States.InMenu:
                    if (eventInMenu != null)
                    {
                        eventInMenu();
                    }
                    break;
            }
            _currentState = value;
        }
    }

    #endregion properties

    /// <summary>
    /// A second GameStates keeps its GameObject; only this component is removed.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else {
            DestroyImmediate(this);
            return;
        }
    }

    /// <summary>
    /// Waiting one frame lets other components subscribe in their own Awake or Start before the
    /// initial state is announced.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;

        if (_currentState == States.InGame)
        {
            if (eventInGame != null)
            {
                eventInGame();
            }
        }
        if (_currentState == States.InMenu)
        {
            if (eventInMenu != null)
            {
                eventInMenu();
            }
        }
    }
}
