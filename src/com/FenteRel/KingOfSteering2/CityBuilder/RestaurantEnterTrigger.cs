/*
 * Switches to the restaurant camera when a networked character enters this collider, and back to
 * the scene cameras when one leaves.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class RestaurantEnterTrigger : MonoBehaviour
    {
        public RestaurantDetails targetShop;

        private void OnTriggerEnter(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            // Any NetworkCharacter passes this check. There is no ownership test like the one in
            // RestaurantBuyTrigger.
            if (nc != null)
            {
                targetShop.OnEnterInShop();
            }
        }

        private void OnTriggerExit(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            if(nc != null)
            {
                targetShop.OnLeaveShop();
            }
        }
    }
}
