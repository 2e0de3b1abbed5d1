/*
 * Profile that connects immediately from values in an EditorUserProfileConfig asset, without any
 * platform sign-in.
 */
using System;
using UnityEngine;

namespace FenteRel.KOS.Profiles
{
    public class EditorProfile : Profile
    {
        /// <summary>
        /// Must be assigned in the inspector; Connect copies userName, profileID and avatarImage
        /// from it.
        /// </summary>
        public EditorUserProfileConfig editorUserProfile;

        public override ProfileType ProfileType => ProfileType.Editor;

        public override void Init()
        {
        }
        public override void Connect(Action connectedAction, Action connectionFailedAction)
        {
            base.Connect(connectedAction, connectionFailedAction);
            Debug.Log("Set Editor Profile");

            isConnected = true;

            profileName = editorUserProfile.userName;
            profileID = editorUserProfile.profileID;
            avatarImage = editorUserProfile.avatarImage;

            // Called synchronously inside Connect; this class never calls the failure callback.
            connectedAction.Invoke();
        }
    }
}

[CreateAssetMenu(fileName = "EditorProfile", menuName = "KOS/EditorProfile", order = 1)]
public class EditorUserProfileConfig : ScriptableObject
{
    public string userName;
    public string profileID;
    public Texture2D avatarImage;

}
