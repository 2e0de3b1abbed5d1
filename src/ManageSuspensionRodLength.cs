/*
 * Every frame, sets the rod's local z scale to half the wheels' world distance, keeping x and y.
 */
using UnityEngine;

public partial class ManageSuspensionRodLength : MonoBehaviour
{

    public Transform leftWheel;
    public Transform rightWheel;
    public Transform suspensionRod;
    private Vector3 tempScale;
    // Update is called once per frame
    void Update()
    {
        tempScale = suspensionRod.localScale;
        // Example: wheels 1.6 apart give a z scale of 0.8.
        tempScale.z = (Vector3.Distance(leftWheel.position, rightWheel.position) / 2f);
        suspensionRod.localScale = tempScale;
    }
}
