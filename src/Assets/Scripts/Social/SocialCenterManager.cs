/*
 * Shared base for the platform social managers. Awake maps internal achievement names to platform
 * ids read from Resources/Data/achievements, taking each id from the child element named by
 * platform, so subclasses must set platform first. Start subscribes onCompleteSuccess to
 * SuccessManager. authenticate signs in and caches the online achievement list, and completions
 * are reported only once that list has arrived.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Xml;
using System.Collections.Generic;

public abstract class SocialCenterManager : MonoBehaviour 
{
    protected string platform;
    /// <summary>
    /// Maps each name to its platform id; an entry is removed after a successful report.
    /// </summary>
    protected Dictionary<string, string> _achievements;
    protected IAchievement[] _onlineAchievements;
    /// <summary>
    /// Set only inside the LoadAchievements callback, so it becomes true later than the sign-in
    /// result.
    /// </summary>
    protected bool _connected;

    protected virtual void Awake()
    {
        // SUCESSES
        TextAsset text = (TextAsset)Resources.Load("Data/achievements");
        XmlDocument data = new XmlDocument();
        data.LoadXml(text.text);
        XmlNode node = data.DocumentElement.SelectSingleNode("/achievements");
        _achievements = new Dictionary<string, string>();
        foreach (XmlNode successNode in node)
        {
            // Dictionary.Add throws on a repeated name, and a node without the platform element
            // throws a NullReferenceException.
            _achievements.Add(successNode["name"].InnerText, successNode[platform].InnerText);
        }
        // END OF SUCCESSES
    }

    protected virtual void Start()
    {
        // Start runs after every Awake, and the getter creates SuccessManager if none exists.
        SuccessManager.instance.completeSuccessEvent += onCompleteSuccess;
    }

    public void launch()
    {
        
    }

    public virtual void authenticate()
    {
        authenticate(null);
    }

    public virtual void authenticate(Action<bool> callback)
    {
        // When the user is already signed in this returns without invoking callback, so callers
        // check authentication first, as showAchievements does.
        if (Social.localUser.authenticated)
        {
            return;
        }
        Social.localUser.Authenticate((bool result) =>
        {
            if (result)
            {
                Social.LoadAchievements((achievements) =>
                {
                    _onlineAchievements = achievements;
                    _connected = true;
                });
            }
            // The callback receives the sign-in result, possibly before the achievement list has
            // loaded.
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    public virtual void showAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            authenticate((result) =>
            {
                if (result)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    protected virtual void onCompleteSuccess(string name)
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
            // Only a matching id that is already at 100 percent blocks the report.
            if (_onlineAchievements[i].id == _achievements[name] && _onlineAchievements[i].percentCompleted == 100.0d)
            {
                canBeReported = false;
                break;
            }
        }
        if (!canBeReported)
        {
            return;
        }
        Social.ReportProgress(_achievements[name], 100.0d, (result) =>
        {
            Debug.Log(result + " for " + _achievements[name]);
            if (result)
            {
                // On failure the entry stays, so the next completion of that name tries again.
                _achievements.Remove(name);
            }
        });
    }
}
