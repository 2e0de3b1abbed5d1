using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The CameraController follows the character it is given.
    /// </summary>
    public class CameraController : Opsive.ThirdPersonController.CameraController
    {
    }
}
