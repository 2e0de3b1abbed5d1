/*
 * Tells targetShop the player entered or left whenever a collider tagged Player crosses this
 * trigger, calling OnEnterInShop on entry and OnLeaveShop on exit; colliders with other tags are
 * ignored.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class ShopEnterTrigger : MonoBehaviour
    {
        public ShopDetails targetShop;
        private void OnTriggerEnter(Collider col)
        {
            NetworkCharacter nw = col.GetComponent<NetworkCharacter>();
            if (col.tag.Equals("Player"))
            {
                targetShop.OnEnterInShop();
            }
        }


        private void OnTriggerExit(Collider col)
        {
            NetworkCharacter nw = col.GetComponent<NetworkCharacter>();
            if (col.tag.Equals("Player"))
            {
                targetShop.OnLeaveShop();
            }
        }
    }
}
