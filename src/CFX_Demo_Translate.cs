using UnityEngine;

/// <summary>
/// Moves an object in a random direction controlled by the rotation variable.
/// </summary>
public partial class CFX_Demo_Translate : MonoBehaviour
{
	public float speed;
	public bool gravity;
	public Vector3 rotation;
	public Vector3 axis;
	private Vector3 dir;

	public CFX_Demo_Translate ()
	{
		speed = 30f;
		rotation = Vector3.forward;
		axis = Vector3.forward;
	}

    private void Start ()
    {
		dir = new Vector3(
			Random.Range(0f, 360f), 
			Random.Range(0f, 360f),
			Random.Range(0f, 360f) );
		// Each random angle is multiplied by its component of rotation, so a zero component locks
		// that axis. The default forward only randomises Z.
		dir.Scale(rotation);
		transform.localEulerAngles = dir;
	}

	private void Update ()
	{
		// Moves along the object's local axis, so the random rotation from Start sets the travel
		// direction.
		transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}
