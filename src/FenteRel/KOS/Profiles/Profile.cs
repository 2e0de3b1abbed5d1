/*
 * Base for the sign-in profiles. Subclasses do their setup in Init, and their Connect must call
 * this base version first, so the stored callbacks exist before any asynchronous sign-in reports
 * back.
 */
using System;
using UnityEngine;

namespace FenteRel.KOS.Profiles
{
    [Serializable]
    public abstract class Profile
    {
        public abstract ProfileType ProfileType { get;  }
        /// <summary>
        /// Set true by subclasses on a successful connect and false on a failed sign-in.
        /// </summary>
        public bool isConnected;
        public string profileID;
        public string profileName;
        public Texture2D avatarImage;

        protected Action onConnectedAction;
        protected Action onConnectionFailedAction;

        public abstract void Init();

        public virtual void Connect(Action connectedAction,Action connectionFailedAction)
        {
            onConnectedAction = connectedAction;
            onConnectionFailedAction = connectionFailedAction;
        }
    }
}
