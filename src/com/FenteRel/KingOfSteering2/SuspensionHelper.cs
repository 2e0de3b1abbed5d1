/*
 * Aims a suspension part at wheelMountTransform and stretches its local z scale to span the gap.
 * The normal mode uses the full distance, keeping the part's original x and y scale. Chassis mode
 * starts from unit scale and uses the vertical gap times a factor. With scaleOneTime the stretch
 * happens once in Start; otherwise Update repeats it every frame, and rotation is always tracked
 * in Update.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class SuspensionHelper : MonoBehaviour
    {
        public Transform wheelMountTransform;
        /// <summary>
        /// Start overwrites this with 100, so the inspector value is never used.
        /// </summary>
        public float smoothFactor = 10f;

        public bool needRotation = true;
        public bool needScaling = true;
        public bool scaleOneTime;

        public bool isChessisSuspension;

        /// <summary>
        /// Chassis z scale = |vertical gap| × this factor. For example, a 0.4 gap with a factor of
        /// 2.5 gives 1; the default of 0 flattens z to 0.
        /// </summary>
        public float chessisSuspensionMultiplyFactor = 0;
        
        private Transform thisTransform;
        /// <summary>
        /// Only z is changed after Start; x and y keep the values chosen there.
        /// </summary>
        private Vector3 scale = Vector3.one;

        private void Start()
        {
            thisTransform = GetComponent<Transform>();

            if (isChessisSuspension)
            {
                scale = Vector3.one;
            }
            else
            {
                scale = thisTransform.localScale;
            }
            
            smoothFactor = 100;
            
            // Start does not check wheelMountTransform, so one-time scaling needs it assigned
            // before Start.
            if (needScaling && scaleOneTime)
            {
                
                
                if (isChessisSuspension)
                {
                    scale.z = Mathf.Abs(thisTransform.position.y - wheelMountTransform.position.y) *
                              chessisSuspensionMultiplyFactor;
               
                    // A Lerp with t = 1 returns the target, so chassis scaling snaps without
                    // smoothing.
                    thisTransform.localScale = Vector3.Lerp(thisTransform.localScale, scale,1);
                }
                else
                {
                    scale.z = Vector3.Distance(thisTransform.position, wheelMountTransform.position);
                    // Lerp clamps t to 1, and deltaTime × 100 exceeds 1 at any frame rate below
                    // 100 fps, so this usually snaps fully as well.
                    thisTransform.localScale = Vector3.Lerp(thisTransform.localScale, scale, Time.deltaTime * smoothFactor);  
                }
                
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Also stops all work if the mount is later destroyed.
            if (!wheelMountTransform)
            {
                return;
            }
            if (needRotation)
            {
                // Points the part's forward axis at the mount in world space.
                thisTransform.rotation = Quaternion.LookRotation((wheelMountTransform.position - thisTransform.position).normalized);
            }

            if (needScaling && !scaleOneTime)
            {
                if (isChessisSuspension)
                {
                    scale.z = Mathf.Abs(thisTransform.position.y - wheelMountTransform.position.y) *
                              chessisSuspensionMultiplyFactor;
               
                    thisTransform.localScale = Vector3.Lerp(thisTransform.localScale, scale,1);
                    
                }
                else
                {
                    scale.z = Vector3.Distance(thisTransform.position, wheelMountTransform.position);
                    thisTransform.localScale = Vector3.Lerp(thisTransform.localScale, scale, Time.deltaTime * smoothFactor);  
                }
            }
            
            
            
        }

        /// <summary>
        /// Affects only Update; one-time scaling has already used whatever mount was set at Start.
        /// </summary>
        public void SetWheelMountTransform(Transform trans)
        {
            wheelMountTransform = trans;
        }
        
    }
}
