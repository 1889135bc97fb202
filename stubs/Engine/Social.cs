// Stand-in for the sign-in service behind UnityEngine.Social (Game Center / Google Play Games): a plain stand-in where
// sign-in succeeds on the next frame, as the service answers later, reported progress is kept and given back by
// LoadAchievements, and ShowAchievementsUI prints it.
// Also stands in for the Google Play Games plug-in's PlayGamesPlatform.Activate.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
    }

    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; set; }

        /// <summary>
        /// Sign-in always succeeds here, one frame later, when World.step runs the queued answer.
        /// The real services can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            World.nextFrame.Add(() =>
            {
                authenticated = true;
                callback(true);
            });
        }
    }

    public static class GKAchievementReporter
    {
        public static void ReportAchievement(string id, float percent, bool showsCompletionBanner)
        {
            Social.ReportProgress(id, percent, null);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser _user = new LocalUser();
        static Dictionary<string, double> _progress = new Dictionary<string, double>();

        public static ILocalUser localUser
        {
            get { return _user; }
        }

        /// <summary>
        /// The callback runs at once here, with the progress reported while signed in. The real
        /// platform answers later.
        /// </summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (KeyValuePair<string, double> pair in _progress)
            {
                list.Add(new Achievement { id = pair.Key, percentCompleted = pair.Value });
            }
            callback(list.ToArray());
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _user.authenticated;
            if (ok)
            {
                _progress[achievementID] = progress;
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        public static void ShowAchievementsUI()
        {
            EngineHost.output("[achievements]" + (_progress.Count == 0 ? " none" : string.Empty));
            foreach (KeyValuePair<string, double> pair in _progress)
            {
                EngineHost.output("  " + pair.Key + ": " + pair.Value + "%");
            }
        }

        internal static void reset()
        {
            _user = new LocalUser();
            _progress.Clear();
        }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate()
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}
