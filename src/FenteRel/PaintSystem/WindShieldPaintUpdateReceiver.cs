/*
 * Applies the windshield colour broadcast by CarPainter to one material of this object's renderer.
 * It acts only when the event's instance ID matches the GameObject holding the nearest Rigidbody
 * at or above this object. The ID and material are cached in OnEnable before subscribing, and the
 * handler is removed in OnDisable.
 */
using UnityEngine;

namespace FenteRel.PaintSystem
{
    [DisallowMultipleComponent]
    public class WindShieldPaintUpdateReceiver : MonoBehaviour
    {
        /// <summary>
        /// Index into the renderer's materials array; an index at or past the array length makes
        /// OnEnable throw.
        /// </summary>
        public int materialIndex;
        private Material currentMaterial;
        private Material decalMaterial;
        private int parentGOInstanceID;

        private void OnEnable()
        {
            parentGOInstanceID  = GetComponentInParent<Rigidbody>().gameObject.GetInstanceID();
            // Renderer.materials returns per-renderer instances, so tinting this glass does not
            // change other renderers that share the material asset.
            currentMaterial = GetComponent<MeshRenderer>().GetComponent<Renderer>().materials[materialIndex];
            CarPainter.onWindshieldPaintDataUpdated += OnWindshieldPaintDataUpdated;
        }


        private void OnDisable()
        {
            CarPainter.onWindshieldPaintDataUpdated -= OnWindshieldPaintDataUpdated;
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

        private void OnWindshieldPaintDataUpdated(int carGOInstanceId , Color color)
        {
            if (parentGOInstanceID != carGOInstanceId || currentMaterial == null)
            {
                return;
            }
            // The whole colour, alpha included, goes to _Color; the alpha comes from CarPainter's
            // windshield slider.
            currentMaterial.SetColor("_Color" , color);
        }


        private void OnBodyColorUpdated(int carGOInstanceId, Color bodycolor)
        {
            if (parentGOInstanceID != carGOInstanceId || decalMaterial == null)
            {
                return;
            }
            decalMaterial.SetColor("_Color" , bodycolor);
        }
    }
}
