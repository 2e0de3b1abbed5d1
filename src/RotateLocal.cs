using UnityEngine;

public partial class RotateLocal : MonoBehaviour
{


    public Space rotateSpace;
    public Vector3 angularVelocity;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(angularVelocity, rotateSpace);
    }
}
