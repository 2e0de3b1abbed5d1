/*
 * Logs analytics for time spent in a garden area. Entering stamps Time.time and logs an enter
 * event; leaving logs the seconds since that stamp.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class GardenStayTrigger : MonoBehaviour
    {
        private float enterTime = 0f;
        private void OnTriggerEnter(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            if (nc != null)
            {
                enterTime = Time.time;
                AnalyticsManager.Instance.LogGardenEnter();
            }
        }

        private void OnTriggerExit(Collider col)
        {
            NetworkCharacter nc = col.GetComponent<NetworkCharacter>();
            if(nc != null)
            {
                // Example: entering at 10.0 s and leaving at 25.5 s logs 15.5. Only one stamp is
                // kept, so a second character entering overwrites it.
                AnalyticsManager.Instance.LogTotalGardenTime(Time.time - enterTime);
            }
        }
    }
}
