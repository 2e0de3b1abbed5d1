// Stand-in for Unity's Social API: the local user authenticates half a second later (the sign-in prompt) as the player named by GAME_PLAYER_ID / GAME_PLAYER_NAME, and is refused when GAME_PLAYER_ID is unset.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The user image is always null, and GameCenterPlatform behaves as Local. Once signed in, a
    /// later Authenticate still reports true even if GAME_PLAYER_ID has been cleared, since nothing
    /// resets the user.
    /// </summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public class LocalUser : ILocalUser
    {
        public string userName { get; private set; } = "";
        public string id { get; private set; } = "";
        public Texture2D image => null;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            string playerId = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
            EngineHost.After(0.5f, () =>
            {
                if (!string.IsNullOrEmpty(playerId))
                {
                    id = playerId;
                    string playerName = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
                    userName = string.IsNullOrEmpty(playerName) ? playerId : playerName;
                    authenticated = true;
                }
                Debug.Log(authenticated ? "Signed in as " + userName : "Sign-in refused: no player");
                callback?.Invoke(authenticated);
            });
        }
    }

    /// <summary>The platform behind Social when no other one is activated.</summary>
    public class Local : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local { }
}

namespace UnityEngine
{
    public static class Social
    {
        static SocialPlatforms.ISocialPlatform active;
        public static SocialPlatforms.ISocialPlatform Active { get => active ??= new SocialPlatforms.Local(); set => active = value; }
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
    }
}
