/*
 * Asset listing car names to exclude; IsCarExcluded scans them in order and reports a
 * case-sensitive, ordinal name match.
 */
using System; 
using System.Collections.Generic; 
using UnityEngine; 
namespace com.FenteRel.KingOfSteering2 { 
[Serializable]
[CreateAssetMenu(fileName = "TafgerCarConfig", menuName = "ScriptableObject/Car/TafgerCarConfig", order = 1)]
public class TafgerCarConfig : ScriptableObject
{
    public List<CarData> tafgerExcludeCarList = new List<CarData>();
 
    public bool IsCarExcluded(string carName)
    {
        for (int i = 0; i < tafgerExcludeCarList.Count; i++)
        {
            // string.Equals(string) is ordinal and case-sensitive, and a null carName argument
            // never matches.
            if (tafgerExcludeCarList[i].carName.Equals(carName))
            {
                return true;
            }
        }

        return false;
    }
}

[Serializable]
public class CarData
{
    public string carName;
} 
}
