using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using Sirenix.OdinInspector;
#if UNITY_EDITOR
using UnityEditor;
#endif
namespace FenteRel.PaintSystem
{
    [CreateAssetMenu(fileName = "Decals", menuName = "Decal/Decals", order = 1)]
    public class Decals: SerializedScriptableObject
    {
        public ObscuredInt id;
        public string resourcePath;
        public string previewSpriteName;
        public string decalsArabicName;
        public string decalsEnglishName;
        public Vector2 scale = Vector2.one;
        public float multiplier = 1f;

        [TableList()]
        public List<Decal> decals = new List<Decal>();

        public Decal GetDecalById(int decalId)
        {
            for (int i = 0; i < decals.Count; i++)
            {
                if (decals[i].id == decalId)
                {
                    return decals[i];
                }
            }
            
            return null;
        }
        [Button("Add Decals", ButtonSizes.Large)]
        private void AddDecals()
        {
        }
        [Button("Make All Tiled", ButtonSizes.Large)]
        private void AllTiled()
        {
        }
        [Button("Do Multiplication", ButtonSizes.Large)]
        private void multiplication()
        {
        }
        [Button("Manage Id", ButtonSizes.Large)]
        private void SetId()
        {
        }

        [Button("Make All NonFlipable", ButtonSizes.Large)]
        private void AllNonFlipable()
        {
        }
        [Button("Set Scale to All", ButtonSizes.Large)]
        private void SetScaleToAll()
        {
        }
        [Button("Check Decal Ids", ButtonSizes.Large)]
        private void CheckIds()
        {
        }
        private bool ContainsDecal(string decalName)
        {
            for (int i = 0; i < decals.Count; i++)
            {
                if (decals[i].decalName.Equals(decalName))
                {
                    return true;
                }
            }
            
            return false;
        }
        public string GetLocalizedPreviewName()
        {
            return LocalizationManager.CurrentLanguageCode.Equals("en")? decalsEnglishName :
                    LocalizationManager.ApplyRTLfix(decalsArabicName);
        }
    }
    
    [System.Serializable]
    public class Decal
    {
        [HideLabel]
        [TableColumnWidth(20, true)]
        public ObscuredInt id;
        [HideLabel]
        [TableColumnWidth(30, true)]
        public ObscuredInt coin;
        [HideLabel]
        [TableColumnWidth(25, true)]
        public ObscuredBool tiled;
        [HideLabel]
        [TableColumnWidth(50, true)]
        public ObscuredBool nonFlippable;
        [HideLabel]
        [TableColumnWidth(50, true)]
        public ObscuredString decalName;
        [HideLabel]
        [TableColumnWidth(50, true)]
        public Vector2 scale = Vector2.one;

        public Decal(int id, int coin, string decalName)
        {
            this.id = id;
            this.coin = coin;
            this.decalName = decalName;
            scale = Vector2.one;
        }
    }
}
