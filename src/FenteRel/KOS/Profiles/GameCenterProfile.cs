/*
 * Connects the profile through Unity's Social API. It signs the local user in if needed, then
 * copies their name, id and avatar. Connect stores the callbacks through the base class before
 * calling AuthenticateUser, because both outcomes invoke the stored fields rather than the
 * parameters. Success, or a user who is already signed in, goes through OnPlayerConnected; failure
 * clears isConnected and calls the failure callback.
 */
using System;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine;

namespace FenteRel.KOS.Profiles
{
    public class GameCenterProfile : Profile
    {
        public bool loginSuccessful;


        public override ProfileType ProfileType => ProfileType.GameCenter;

        public override void Init()
        {
        }
        public override void Connect(Action connectedAction, Action connectionFailedAction)
        {
            base.Connect(connectedAction, connectionFailedAction);
            AuthenticateUser();
        }
        public void AuthenticateUser()
        {
            // A user who is already signed in skips the request and is reported as connected
            // synchronously.
            if (!Social.localUser.authenticated)
            {
                // The result arrives in a callback, so success or failure may be reported after
                // Connect has returned.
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
