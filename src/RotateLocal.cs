using UnityEngine;

public partial class RotateLocal : MonoBehaviour
{


    public Space rotateSpace;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(angularVelocity, rotateSpace);
    }
}
