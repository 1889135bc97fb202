/*
 * Android variant of the social manager: activates Play Games as the Social backend and loads
 * achievement ids under "android". It signs in during Awake only when a flag stored in social.dat
 * says the player was connected before; setConnected changes that flag and rewrites the file.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine;
using UnityEngine.SocialPlatforms;


[Serializable]
public class SocialData
{
    /// <summary>
    /// Stored sign-in preference, left false when no saved data loads.
    /// </summary>
    public bool isConnected;
}

public class GooglePlayManager : SocialCenterManager 
{

    private static GooglePlayManager _instance;
    private SocialData _data;

    public static GooglePlayManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GooglePlayManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("[GOOGLE_PLAY]").AddComponent<GooglePlayManager>();
                }
            }
            return _instance;
        }
    }

    protected override void Awake()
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
        platform = "android";

        // Activated before base.Awake and authenticate so that the Social calls go through Play
        // Games.
        PlayGamesPlatform.Activate();

        base.Awake();

        DataManager.LoadBinaryData(Application.persistentDataPath + "/social.dat", out _data);
        if (_data == null)
        {
            _data = new SocialData();
        }
        if (_data.isConnected)
        {
            authenticate();
        }
    }

    public void setConnected(bool value)
    {
        _data.isConnected = value;
        // Written on every call, so the flag survives restarts and decides whether the next Awake
        // signs in.
        DataManager.SaveBinaryData(Application.persistentDataPath + "/social.dat", _data);
    }
}
