/*
 * Drives a smoothed camera rig toward this object. Each frame this transform looks at target.
 * attachedCamera then eases toward this transform's pose, and the scene's view camera copies
 * attachedCamera exactly. The field of view narrows from minMaxFOV.max to minMaxFOV.min as
 * distance to the target grows.
 */
using com.FenteRel.KingOfSteering2;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;

public class SimpleCameraLook : MonoBehaviour
{
    public Transform target;
    public Transform viewCamera;
    public Transform attachedCamera;
    public Camera cam;
    public MinMaxRange minMaxDistance;
    public MinMaxRange minMaxFOV;

    // Update is called once per frame
    void Update()
    {
        ProcessLook();
    }

    /// <summary>
    /// attachedCamera must be set whenever target is non-null, because ProcessLook uses it without
    /// a check.
    /// </summary>
    public void Initialize(Transform camera,Transform target)
    {
        this.attachedCamera = camera;
        this.target = target;
        
    }

    void ProcessLook()
    {
        if (target != null)
        {
            if (viewCamera == null)
            {
                // The view camera is fetched lazily from CameraSwitcher on the first frame that
                // has a target. If viewCamera is assigned in the inspector, cam must be assigned
                // there too.
                cam = CameraSwitcher.Instance.ViewCamera;
                viewCamera = cam.transform;
            }
            transform.LookAt(target);
            // Easing at 5 × deltaTime smooths the rig. The view camera then copies the rig
            // directly, without its own smoothing.
            attachedCamera.position = Vector3.Lerp(attachedCamera.position, transform.position, Time.deltaTime * 5.0f);
            attachedCamera.rotation = Quaternion.Lerp(attachedCamera.rotation, transform.rotation, Time.deltaTime * 5.0f);
            viewCamera.transform.position = attachedCamera.position;
            viewCamera.rotation = attachedCamera.rotation;
            // With FOV range 40–60 and distance range 5–20, a distance of 12.5 gives t = 0.5 and a
            // field of view of 50.
            cam.fieldOfView = Mathf.Lerp(minMaxFOV.max, minMaxFOV.min, GetNormalizeDistance());
        }
    }

    float GetNormalizeDistance()
    {
        // With a range of 5 to 20, a distance of 20 gives (20 - 5) / 15 = 1. Distances under 5
        // give a negative value, which Lerp treats as 0.
        return ((Vector3.Distance(transform.position, target.position) - minMaxDistance.min) / (minMaxDistance.max - minMaxDistance.min));
    }
}
