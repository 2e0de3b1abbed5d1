/*
 * Holds a remove-ads day count and the date it was last updated.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace com.FenteRel.KingOfSteering2
{
    public class RemoveAdState
    {
        public Int64 removeAdDays;
        public DateTime lastUpdatedDate;
        
    }
}
