// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms): Social. The local user is never
// signed in: Authenticate answers "failed".
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser User = new LocalUser();

        public static ISocialPlatform Active { get; } = new LocalPlatform();

        public static ILocalUser localUser
        {
            get { return User; }
        }

        private class LocalPlatform : ISocialPlatform
        {
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public string userName
            {
                get { return string.Empty; }
            }

            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The engine's ISocialPlatform declares members such as localUser, ReportScore and
    /// LoadAchievements; this one declares none.
    /// </summary>
    public interface ISocialPlatform
    {
    }

    public interface ILocalUser
    {
        bool authenticated { get; }

        string userName { get; }

        void Authenticate(Action<bool> callback);
    }
}
