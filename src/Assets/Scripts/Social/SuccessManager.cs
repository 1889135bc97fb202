/*
 * Persistent singleton relay: completeSuccess passes an achievement name to every
 * completeSuccessEvent subscriber, such as the social managers.
 */
using UnityEngine;
using System;

public class SuccessManager : MonoBehaviour 
{
    private static SuccessManager _instance;

    public event Action<string> completeSuccessEvent;

    public static SuccessManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SuccessManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("[SUCCESS_MANAGER]").AddComponent<SuccessManager>();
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
            // A second copy is destroyed at once and returns early, so only the first copy is kept
            // across scene loads.
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void completeSuccess(string name)
    {
        // With no subscribers the call does nothing.
        if (completeSuccessEvent != null)
        {
            completeSuccessEvent(name);
        }
    }
}
