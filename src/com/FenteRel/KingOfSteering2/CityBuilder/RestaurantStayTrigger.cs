/*
 * Combines the camera swap of RestaurantEnterTrigger with shop-visit analytics. Entering logs a
 * shop enter and stamps Time.time; leaving logs the elapsed seconds.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class RestaurantStayTrigger : MonoBehaviour
    {
        public RestaurantDetails targetShop;
        /// <summary>
        /// A single stamp shared by every character using this trigger.
        /// </summary>
        private float enterTime = 0f;
        private void OnTriggerEnter(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            if (nc != null)
            {
                targetShop.OnEnterInShop();
                enterTime = Time.time;
                AnalyticsManager.Instance.LogShopEnter();
            }
        }

        private void OnTriggerExit(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            if (nc != null)
            {
                targetShop.OnLeaveShop();
                // Example: entering at 100 s and leaving at 130 s logs 30. If a second character
                // entered in between, the time is measured from that later entry.
                AnalyticsManager.Instance.LogTotalShopTime(Time.time - enterTime);
            }
        }
    }
}
