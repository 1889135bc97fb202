/*
 * Keeps a single CommandsConsole. The instance getter finds an existing console or creates a
 * GameObject holding one, and Awake destroys any later duplicate's GameObject at once. create
 * marks the object to survive scene loads.
 */
using UnityEngine;

public class CommandsConsole : MonoBehaviour
{
    private static CommandsConsole _instance;

    public static CommandsConsole instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CommandsConsole>();
                if (_instance == null)
                {
                    _instance = new GameObject("[COMMANDS_CONSOLE]").AddComponent<CommandsConsole>();
                }
            }
            return _instance;
        }
    }

    private void Awake()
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
    }

    public void create()
    {
        DontDestroyOnLoad(gameObject);
    }
}
