// Stand-in for Opsive's third-person controller input: PlayerInput, and UnityInput which reads Unity's Input buttons and axes.
using UnityEngine;

namespace Opsive.ThirdPersonController.Input
{
    public abstract class PlayerInput : MonoBehaviour
    {
        public abstract bool GetButton(string name);
        public abstract bool GetButtonDown(string name);
        public abstract float GetAxis(string name);
        public abstract float GetAxisRaw(string name);
    }

    public class UnityInput : PlayerInput
    {
        public override bool GetButton(string name) => UnityEngine.Input.GetButton(name);
        public override bool GetButtonDown(string name) => UnityEngine.Input.GetButtonDown(name);
        public override float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
        public override float GetAxisRaw(string name) => UnityEngine.Input.GetAxisRaw(name);
    }

    public class UnityVirtualButton : MonoBehaviour { }
    public class UnityVirtualButtonManager : MonoBehaviour { }
}
