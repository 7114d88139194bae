// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity's sign-in API): no platform signs in here.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(System.Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
    }

    /// <summary>The local user of a platform that is not signed in: authentication answers false.</summary>
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(System.Action<bool> callback)
        {
            authenticated = false;
            callback(false);
        }
    }

    /// <summary>The platform in use when none is set: nobody signs in.</summary>
    public class Local : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();

        public ILocalUser localUser { get { return _user; } }

        public void ShowAchievementsUI()
        {
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static SocialPlatforms.ISocialPlatform s_active;

        public static SocialPlatforms.ISocialPlatform Active
        {
            get { return s_active ?? (s_active = new SocialPlatforms.Local()); }
            set { s_active = value; }
        }

        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
