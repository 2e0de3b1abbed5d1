/*
 * Exposes the base Push ability under the Wrappers namespace, unchanged.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;


namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    public class Push : Opsive.ThirdPersonController.Abilities.Push
    {
    }
}
