/*
 * iOS variant of the social manager: a persistent singleton that sets the platform key to "ios"
 * before the shared base loads achievement ids, then signs in during Awake. Its completion handler
 * reports through Game Center's own reporter instead of the base progress call.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManager : SocialCenterManager 
{

    private static GameCenterManager _instance;

    /// <summary>
    /// Finds an existing instance or creates one on a new GameObject; Awake destroys any later
    /// duplicate.
    /// </summary>
    public static GameCenterManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameCenterManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("[GAME_CENTER]").AddComponent<GameCenterManager>();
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
        // Must come before base.Awake, which reads each achievement's id from the XML element
        // named by platform.
        platform = "ios";
        Application.targetFrameRate = 60;
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        base.Awake();
        authenticate();
    }

    protected override void onCompleteSuccess(string name)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        if (!_connected)
        {
            return;
        }
        if (_onlineAchievements == null)
        {
            return;
        }
        if (!_achievements.ContainsKey(name))
        {
            return;
        }
        bool canBeReported = true;
        for (int i = 0; i < _onlineAchievements.Length; ++i)
        {
            // Unlike the base check, any online entry with this id blocks the report, whatever its
            // percentage.
            if (_onlineAchievements[i].id == _achievements[name])
            {
                canBeReported = false;
                break;
            }
        }
        if (!canBeReported)
        {
            return;
        }
        try
        {
            UnityEngine.SocialPlatforms.GKAchievementReporter.ReportAchievement(_achievements[name], 100f, true);
            // Removing the name stops later completions from reporting it again; if
            // ReportAchievement throws, this line is skipped and the entry stays.
            _achievements.Remove(name);
        }
        catch
        {
            Debug.LogError("Failed to report achievement " + _achievements[name]);
        }
    }
}
