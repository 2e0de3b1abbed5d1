/*
 * Property attribute whose constructor takes a minimum and a maximum.
 */
using UnityEngine;

namespace FenteRel.VehicleCamera
{
    public class MinMaxRangeAttribute : PropertyAttribute
    {
        public MinMaxRangeAttribute(float min, float max) { }
    }
}
