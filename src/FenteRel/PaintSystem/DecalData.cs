/*
 * Asset listing the decal packs; the lookup scans them in order and returns the first pack whose
 * id matches, so with duplicate ids the earlier pack wins, and it returns null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenteRel.PaintSystem
{
    [CreateAssetMenu(fileName = "DecalData", menuName = "Decal/Decal Data", order = 1)]
    public class DecalData : ScriptableObject 
    {
        public List<Decals> decals = new List<Decals>();
        public Decals GetDecalPackById(int decalPackId)
        {
            for (int i = 0; i < decals.Count; i++)
            {
                if (decals[i].id == decalPackId)
                {
                    return decals[i];
                }
            }
            
            return null;
        }

    }


}
