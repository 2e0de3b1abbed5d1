/*
 * Fills a skinned mesh's material slots with textures loaded by name from
 * Resources/CharacterTextures when enabled, and clears them when disabled. While enabled it
 * listens for the interior-camera event and hides the renderer in interior view. In a Local game,
 * disabling also unloads unused assets and forces a garbage collection.
 */
using UnityEngine;
using TorveVel.Templates.CarConfigurations.UI;
using TorveVel.Templates.CarConfigurations;
namespace com.FenteRel.KingOfSteering2
{
    public class ApplyCharacterTexture : MonoBehaviour
    {
        public SkinnedMeshRenderer renderer;

        /// <summary>
        /// Entry i goes to material slot i, so the array must not be longer than the renderer's
        /// material count.
        /// </summary>
        public string[] materialTextureNames;
            
        private void OnEnable()
        {
            if (renderer==null)
            {
                renderer = GetComponent<SkinnedMeshRenderer>();
            }
            LoadTexure();
            PanelCarModification.onCameraViewChangedToInterior += PanelCarModification_onCameraViewChangedToInterior;
        }

        private void OnDisable()
        {
            UnLoadTexture();
            PanelCarModification.onCameraViewChangedToInterior -= PanelCarModification_onCameraViewChangedToInterior;
        }

        private void PanelCarModification_onCameraViewChangedToInterior(bool isInterior)
        {
            renderer.enabled = !isInterior;
        }

        void LoadTexure()
        {
            for(int i=0;i<materialTextureNames.Length;i+=1)
            {
                // Resources.Load returns null for a missing name, and that null is then set as the
                // slot's main texture.
                Texture texture = Resources.Load<Texture>("CharacterTextures/" + materialTextureNames[i]);
                renderer.materials[i].SetTexture("_MainTex", texture);    
            }
        }
        
        void UnLoadTexture()
        {
            for(int i=0;i<materialTextureNames.Length;i+=1)
            {
                renderer.materials[i].SetTexture("_MainTex", null);    
            }

            // Only Local games pay for unloading unused assets and a forced collection; other game
            // types keep assets loaded.
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
    }
}
