/*
 * Exposes the base PickupItem ability under the Wrappers namespace, adding no members or behavior.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;


namespace Opsive.ThirdPersonController.Wrappers.Abilities
{
    using com.FenteRel.KingOfSteering2;

    public class PickupItem : Opsive.ThirdPersonController.Abilities.PickupItem
    {


    }
}
