/*
 * Adds no members to the base ControllerHandler and requires a RigidbodyCharacterController on the
 * same GameObject.
 */
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    [RequireComponent(typeof(RigidbodyCharacterController))]
    public class ControllerHandler : Opsive.ThirdPersonController.ControllerHandler
    {
    }
}
