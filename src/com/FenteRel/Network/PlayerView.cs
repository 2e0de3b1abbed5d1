/*
 * One row of the game status player list. SetPlayer activates the row, shows the player's name and
 * keeps the player's Id, so GameStatView can find and hide the row when that player leaves.
 */
using UnityEngine;
using UnityEngine.UI;
namespace com.FenteRel.Network {

    public class PlayerView : MonoBehaviour {
        public Text userNameText;
        public Text listNumber;
        internal string playerId;
        public void SetPlayer(NetworkPlayer player)
        {
            gameObject.SetActive(true);
            userNameText.text = player.Name;
            playerId = player.Id;
        }
    }
}
