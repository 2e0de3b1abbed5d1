/*
 * Declares a MonoBehaviour whose Awake and Update do nothing.
 */
using UnityEngine;

namespace FenteRel.Extentions.EVP5
{
    public class EVPAIControllerHelper : MonoBehaviour
    {

        void Awake()
        {

        }

        void Update()
        {

        }
    }
}
