/*
 * Serializable weapon mount: a name and the transform marking it.
 */
using UnityEngine;

namespace TorveVel.Templates.CarConfigurations
{
    [System.Serializable]
    public class WeaponPoint
    {
        public string name;
        public Transform weaponPoint;
    }
}
