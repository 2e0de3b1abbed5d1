using UnityEngine;

public class PositionTracker : MonoBehaviour {

    public Transform target;

	// Update is called once per frame
	void Update () {
		// Copies world position only; rotation and scale stay unchanged.
		transform.position = target.position;
	}
}
