/*
 * Signs in through Google Play Games using Unity's Social API and fills the profile from the local
 * user. Init must run before Connect. It builds a configuration that requests email and an ID
 * token, installs it, turns on plugin debug logging and makes Play Games the active Social
 * platform. Connect stores the callbacks, skips sign-in when the user is already authenticated,
 * and on success fills in name, id and avatar.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace FenteRel.KOS.Profiles
{
    public class GameServiceProfile: Profile
    {
        public override ProfileType ProfileType => ProfileType.GameService;

        public override void Init()
        {
            // RequestServerAuthCode(false) asks for a server auth code without forcing a token
            // refresh.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestEmail().RequestIdToken().RequestServerAuthCode(false).Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate makes Play Games the platform behind Social, which is why Connect can go
            // through Social.localUser.
            PlayGamesPlatform.Activate();
        }

        public override void Connect(Action connectedAction, Action connectionFailedAction)
        {
            base.Connect(connectedAction, connectionFailedAction);
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Authenticate success");
                        OnPlayerConnected();
                    }
                    else
                    {
                        Debug.Log("Authenticate unsuccessful");
                        // On failure, profileName, profileID and avatarImage keep whatever values
                        // they had.
                        isConnected = false;
                        onConnectionFailedAction.Invoke();
                    }
                });
            }
            else
            {
                Debug.Log("OnPlayerConnected****!");
                OnPlayerConnected();
            }
        }
        void OnPlayerConnected()
        {
            Debug.Log("OnPlayerConnected****!");

            isConnected = true;

            profileName = Social.localUser.userName;
            profileID = Social.localUser.id;
            avatarImage = Social.localUser.image;

            onConnectedAction.Invoke();
        }
    }
}
