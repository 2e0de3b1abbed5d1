/*
 * Opens a shop's item list when the player walks into this trigger, choosing which player
 * component to look for based on the game type.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
	public class ShopBuyTrigger:MonoBehaviour
	{
        public ShopDetails targetShop;

        private void OnTriggerEnter(Collider col)
        {
            // In multiplayer, only the locally owned PlayerControlNetwork counts, so remote
            // characters don't open UI on this client. In single player, any PlayerControl does.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                // on multiplayer
                PlayerControlNetwork nc = col.GetComponent<PlayerControlNetwork>();
                if (nc != null && nc.photonView.IsMine)
                {
                    // Only the item list is opened here; the player is not registered with the
                    // shop.
                    targetShop.InteractWithShopKeeper();
                }
            }
            else
            {
                // on singleplayer
                PlayerControl nc = col.GetComponent<PlayerControl>();
                if (nc != null)
                {
                    targetShop.InteractWithShopKeeper();
                }
            }
            
        }
    }
}
