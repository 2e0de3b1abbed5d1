/*
 * Passes entering and leaving colliders that carry a PlayerControlNetwork on their own GameObject
 * to the shop's add and remove methods; other colliders are ignored.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;

namespace FenteRel {
    public class GroseryShopTrigger : MonoBehaviour {

        public GrosaryShop shop;

        private void OnTriggerEnter(Collider c) {
            PlayerControlNetwork player = c.GetComponent<PlayerControlNetwork>();
            if (player != null) {
                shop.AddPlayerInsideRestaurent(player);
            }
        }

        private void OnTriggerExit(Collider c) {
            PlayerControlNetwork player = c.GetComponent<PlayerControlNetwork>();
            if (player != null) {
                shop.RemovePlayerFromRestaurent(player);
            }
        }
    }
}
