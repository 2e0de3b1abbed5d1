/*
 * MonoBehaviour component with no members of its own.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class AnimationControl : MonoBehaviour
    {
    }
}
