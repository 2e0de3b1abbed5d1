/*
 * Listens to CarPainter's static gloss and texture events and applies them to one material of this
 * object's renderer. It acts only on events tagged with the instance ID of the GameObject that
 * holds the nearest Rigidbody at or above this object. The events are static, so every receiver
 * hears every car's broadcast, and the ID check filters them. It subscribes in OnEnable and
 * unsubscribes in OnDisable, so a disabled part stops reacting.
 */
using UnityEngine;

namespace FenteRel.PaintSystem
{
    [DisallowMultipleComponent]
    public class CarPaintUpdateReceiver : MonoBehaviour
    {
        /// <summary>
        /// Index into the renderer's materials array; it must be below the array length, or reading
        /// it in OnEnable throws.
        /// </summary>
        public int materialIndex;

        private Material currentMaterial;
        
        private int parentGOInstanceID;
        private Material decalMaterial;
        
        private void OnEnable()
        {
            // CarPainter builds its event ID from its Rigidbody's GameObject in the same way, so a
            // painter and its parts on one car produce the same number.
            parentGOInstanceID  = GetComponentInParent<Rigidbody>().gameObject.GetInstanceID();
            // Renderer.materials hands back per-renderer material instances, so the property
            // changes below affect only this renderer.
            currentMaterial = GetComponent<MeshRenderer>().GetComponent<Renderer>().materials[materialIndex];
            CarPainter.onBodyGlossUpdated += OnBodyGlossUpdated;
            CarPainter.onCarPaintTextureUpdated += CarPainterOnOnCarPaintTextureUpdated;
        }
        

        private void OnDisable()
        {
            CarPainter.onBodyGlossUpdated -= OnBodyGlossUpdated;
            CarPainter.onCarPaintTextureUpdated -= CarPainterOnOnCarPaintTextureUpdated;
        }


        private void SetPaintMaterial()
        {
            Renderer skinnedMeshRenderer = GetComponent<MeshRenderer>().GetComponent<Renderer>();

            Material[] currentMaterials = new Material[skinnedMeshRenderer.materials.Length + 1];

            int i;

            for (i = 0; i < skinnedMeshRenderer.materials.Length; i++)
            {
                currentMaterials[i] = skinnedMeshRenderer.materials[i];
            }

            currentMaterials[i] = decalMaterial;

            skinnedMeshRenderer.materials = currentMaterials;
        }

        private void OnBodyGlossUpdated(int carGOInstanceId, float gloss)
        {
            if (parentGOInstanceID != carGOInstanceId || currentMaterial == null)
            {
                return;
            }
            currentMaterial.SetFloat("_Glossiness" , gloss);
        }
        
        private void OnBodyColorUpdated(int carGOInstanceId, Color bodycolor)
        {
            if (parentGOInstanceID != carGOInstanceId || currentMaterial == null)
            {
                return;
            }
            currentMaterial.SetColor("_Color" , bodycolor);
        }

        private void CarPainterOnOnCarPaintTextureUpdated(int cargoinstanceid, Texture carbodytexture)
        {
            if (parentGOInstanceID != cargoinstanceid || currentMaterial == null)
            {
                return;
            }
            currentMaterial.SetTexture("_MainTex" , carbodytexture);
        }
    }
}
