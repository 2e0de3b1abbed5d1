using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Places a capsule collider around two object.
    /// </summary>
    public class ItemColliderPositioner : Opsive.ThirdPersonController.ItemColliderPositioner
    {

    }
}
