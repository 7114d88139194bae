// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): the platform activates, but the user is never signed in.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id { get; set; }
        public bool IsUnlocked { get; set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();

        public static PlayGamesPlatform Instance { get; private set; }

        /// <summary>Makes this platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _user; } }

        public void ShowAchievementsUI()
        {
        }

        public void SignOut()
        {
        }

        /// <summary>No achievements are known to a user who is not signed in: null.</summary>
        public BasicApi.Achievement GetAchievement(string achievementId)
        {
            return null;
        }

        public void ReportProgress(string achievementId, double progress, System.Action<bool> callback)
        {
            callback(false);
        }

        public void LoadAchievements(System.Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }
    }
}
