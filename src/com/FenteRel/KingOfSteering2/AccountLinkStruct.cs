/*
 * Holds a linked account's player id, name and Game Center flag.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace com.FenteRel.KingOfSteering2
{
    public class AccountLinkStruct
    {
        public string playerID;
        public string playerName;
        public bool isGameCenterAccount;
    }
}
