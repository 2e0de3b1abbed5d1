/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

namespace FenteRel.CharacterController
{
    public class GameManager : MonoBehaviour
    {



    }
}
