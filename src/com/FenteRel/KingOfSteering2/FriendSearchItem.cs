/*
 * One search-result row showing a player's id and name. It keeps both so the profile button can
 * open that player's profile view.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FriendSearchItem : MonoBehaviour
    {
        public Text playerIdText;
        public Text playerNameText;
        
        private string thisPlayerId;
        private string thisPlayerName;

        public void SetPlayerData(string playerId, string playerName)
        {
            thisPlayerId = playerId;
            thisPlayerName = playerName;
            playerIdText.text = playerId;
            // The displayed name gets the right-to-left fix, while the stored name stays unchanged
            // for the profile call.
            playerNameText.text = LocalizationManager.ApplyRTLfix(playerName);
        }

        public void OnProfileButton()
        {
            UIManager.Instance.playerProfileView.ShowProfilebyId(thisPlayerId, thisPlayerName);
        }
    }
}
