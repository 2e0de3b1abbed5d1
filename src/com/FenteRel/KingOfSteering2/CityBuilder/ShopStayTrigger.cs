/*
 * Reports a shop visit for any collider carrying a NetworkCharacter: entry calls OnEnterInShop and
 * logs an analytics visit, and exit calls OnLeaveShop and logs the seconds spent.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class ShopStayTrigger : MonoBehaviour
    {
        public ShopDetails targetShop;
        private float enterTime;
        private void OnTriggerEnter(Collider col)
        {
            NetworkCharacter nw = col.GetComponent<NetworkCharacter>();
            if (nw != null)
            {
                targetShop.OnEnterInShop();
                // This is one shared field: a later entry overwrites it, so the logged time runs
                // from the most recent entry.
                enterTime = Time.time;
                AnalyticsManager.Instance.LogShopEnter();
            }
        }


        private void OnTriggerExit(Collider col)
        {            
            NetworkCharacter nw = col.GetComponent<NetworkCharacter>();

            if (nw != null)
            {
                targetShop.OnLeaveShop();
                AnalyticsManager.Instance.LogTotalShopTime(Time.time - enterTime);
            }
        }
    }
}
