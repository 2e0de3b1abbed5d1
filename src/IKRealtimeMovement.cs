/*
 * On every frame, stores the object's current world position in prevPos and then takes a
 * difference against that stored position.
 */
using UnityEngine;

public partial class IKRealtimeMovement : MonoBehaviour
{
    public Transform targetTransform;
    public float smoothDamping=2;
    public float peakSpeed=100f;
    private Vector3 prevPos;

    // Update is called once per frame
    void Update()
    {
        prevPos = transform.position;
        var positionDelta=prevPos - transform.position;
    }
    
}
