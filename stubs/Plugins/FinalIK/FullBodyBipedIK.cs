// Stand-in for Final IK's full-body biped IK: the solver and its effectors hold the targets and weights the game sets; there is no skeleton to bend.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKEffector
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public float positionWeight, rotationWeight;
    }

    [Serializable]
    public class IKSolverFullBodyBiped
    {
        public IKEffector leftHandEffector = new IKEffector(), rightHandEffector = new IKEffector();
        public IKEffector leftFootEffector = new IKEffector(), rightFootEffector = new IKEffector();

        /// <summary>Solves now instead of at the end of the frame; with no bones to move, the effectors keep what was set.</summary>
        public void Update() { }
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }
}
