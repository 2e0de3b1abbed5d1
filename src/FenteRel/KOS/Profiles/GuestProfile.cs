/*
 * Local guest profile that always connects immediately; Init gives it a random name that persists
 * between sessions.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace FenteRel.KOS.Profiles
{
    public class GuestProfile : Profile
    {
        public override ProfileType ProfileType => ProfileType.Guest;    

        public override void Init()
        {
            // A missing or empty stored name creates "Guest" plus a number from 0 to 99999998,
            // such as Guest4821. It is saved in ObscuredPrefs so later sessions reuse it.
            if (string.IsNullOrEmpty(ObscuredPrefs.GetString("GuestName", string.Empty)))
            {
                profileName = "Guest" + UnityEngine.Random.Range(0, 99999999);
                ObscuredPrefs.SetString("GuestName", profileName);
            }
            else
            {
                profileName = ObscuredPrefs.GetString("GuestName");
            }
        }


        public override void Connect(Action connectedAction, Action connectionFailedAction)
        {
            base.Connect(connectedAction, connectionFailedAction);
            // Guests get no profileID or avatar.
            isConnected = true;
            connectedAction.Invoke();
        }
    }
}
