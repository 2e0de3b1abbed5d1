/*
 * Each frame, places this object 1.01 units above target and turns its forward axis away from
 * targetCamera so a label faces the camera; does nothing until both are set.
 */
using UnityEngine;

public class CarNameCameraLook : MonoBehaviour
{
    public Transform targetCamera;
    public Transform target;

    // Update is called once per frame
    public void Update()
    {
        if (targetCamera == null || target == null) { return; }
        transform.position = target.position + Vector3.up * 1.01f;
        transform.rotation = Quaternion.LookRotation( transform.position - targetCamera.position);
    }
}
