/*
 * Car camera config holding the one point AttachTo uses.
 */
using UnityEngine;

namespace FenteRel.VehicleCamera
{
    public class SinglePointConfig : MonoBehaviour
    {
        public Transform point;
    }
}
