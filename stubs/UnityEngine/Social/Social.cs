// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser):
// the active platform the scripts call. Until a plugin activates its own, the active platform is
// a local one with no social service behind it: nobody signs in and every report answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    class LocalPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
        }

        readonly LocalUser _user = new LocalUser();

        public ILocalUser localUser => _user;
        public void Authenticate(ILocalUser user, Action<bool> callback) { callback?.Invoke(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new LocalPlatform()); }
            set { _active = value; }
        }

        public static ILocalUser localUser => Active.localUser;
    }
}
