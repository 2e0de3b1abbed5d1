using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Shows a line from start point to the first hit object.
    /// </summary>
    public class LaserSight : Opsive.ThirdPersonController.LaserSight
    {
    }
}
