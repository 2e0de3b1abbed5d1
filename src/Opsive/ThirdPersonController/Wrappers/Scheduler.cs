using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The scheduler utility will execute methods after a specified is elapsed.
    /// </summary>
    public class Scheduler : Opsive.ThirdPersonController.Scheduler
    {

    }
}
