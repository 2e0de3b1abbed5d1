// Stand-in for Opsive's third-person controller camera: CameraController follows its character from an offset and keeps its named states; CameraHandler and CameraMonitor are its companions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class CameraState : ScriptableObject { }

    public class CameraController : MonoBehaviour
    {
        GameObject m_Character;
        [SerializeField] protected Vector3 m_LookOffset = new Vector3(0, 1.8f, -3f);
        [SerializeField] protected CameraState[] m_CameraStates = new CameraState[0];

        readonly List<CameraState> m_ActiveStates = new List<CameraState>();

        public GameObject Character { get => m_Character; set => InitializeCharacter(value); }
        public Transform Anchor => m_Character != null ? m_Character.transform : null;

        public void InitializeCharacter(GameObject character)
        {
            m_Character = character;
            if (character != null) Utility.s_GameObjectCameraMap.Remove(character);
            if (character != null && isActiveAndEnabled) ImmediatePosition();
        }

        public CameraState StateWithName(string name) => m_CameraStates.FirstOrDefault(s => s != null && s.name == name);

        public void ChangeState(CameraState state, bool active)
        {
            m_ActiveStates.Remove(state);
            if (active && state != null) m_ActiveStates.Add(state);
        }

        public void ImmediatePosition()
        {
            if (Anchor == null) return;
            var rotation = Quaternion.Euler(0, Anchor.eulerAngles.y, 0);
            transform.position = Anchor.position + rotation * m_LookOffset;
            transform.rotation = Quaternion.LookRotation(Anchor.position + Vector3.up * m_LookOffset.y - transform.position);
        }

        void LateUpdate() => ImmediatePosition();
    }

    public class CameraHandler : MonoBehaviour { }
    public class CameraMonitor : MonoBehaviour { }
}
