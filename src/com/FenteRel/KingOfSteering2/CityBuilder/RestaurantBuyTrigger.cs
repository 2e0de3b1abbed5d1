/*
 * When the locally owned networked character walks in, this trigger opens the restaurant's item
 * list and registers that character with the restaurant.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class RestaurantBuyTrigger : MonoBehaviour
    {
        public RestaurantDetails targetShop;
        
        private void OnTriggerEnter(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            // The IsMine check keeps remote copies of other players from opening UI on this
            // client.
            if (nc != null && nc.photonView.IsMine)
            {
                targetShop.InteractWithShopKeeper();
                targetShop.RegisterPlayerWithShop(nc);
            }      
        }
    }
}
