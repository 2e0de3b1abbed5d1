using UnityEngine;

/// <summary>
/// Controls whether the the camera should rotate around the preview for inspection purposes.
/// </summary>
public class CFX_Demo_RotateCamera : MonoBehaviour
{
	/// <summary>
	/// Static, so turning it off stops every rotating camera at once.
	/// </summary>
	public static bool rotating = true;
	public Transform rotationCenter;
	public float speed = 30f;

	private void Update ()
	{
		if (rotating)
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
	}
}
