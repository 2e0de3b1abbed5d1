// Stand-in for Opsive's third-person controller RigidbodyCharacterController and ControllerHandler: moves the character's Rigidbody from the input vector unless an active ability takes over.
using System.Linq;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class RigidbodyCharacterController : MonoBehaviour
    {
        [SerializeField] protected float m_MoveSpeed = 4f;
        [SerializeField] protected float m_RotationSpeed = 10f;

        Rigidbody m_Rigidbody;
        AnimatorMonitor m_AnimatorMonitor;

        public Ability[] Abilities => GetComponents<Ability>();
        public bool Grounded { get; set; } = true;
        public bool ForceRootMotion { get; set; }
        public Vector3 InputVector { get; set; }
        public Quaternion LookRotation { get; set; } = Quaternion.identity;
        public bool Moving => InputVector.sqrMagnitude > 0.01f;
        public Vector3 Velocity => m_Rigidbody != null ? m_Rigidbody.velocity : Vector3.zero;
        public CapsuleCollider CapsuleCollider => GetComponent<CapsuleCollider>();

        protected virtual void Awake()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
            m_AnimatorMonitor = GetComponent<AnimatorMonitor>();
        }

        bool SharedMethod_IndependentLook() => false;

        public bool TryStartAbility(Ability ability)
        {
            if (ability.IsActive || !ability.CanStartAbility()) return false;
            if (Abilities.Any(a => a.IsActive && !ability.CanStartAbility(a))) return false;
            ability.StartAbility();
            return true;
        }

        public void TryStopAbility(Ability ability)
        {
            if (ability.IsActive && ability.CanStopAbility()) ability.StopAbility();
        }

        public void TryStopAllAbilities(bool fromServer)
        {
            foreach (var ability in Abilities) if (ability.IsActive) ability.StopAbility(fromServer);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            if (m_Rigidbody != null) m_Rigidbody.velocity = Vector3.zero;
        }

        public void SetRotation(Quaternion rotation) => transform.rotation = rotation;

        public void StopMovement()
        {
            InputVector = Vector3.zero;
            if (m_Rigidbody != null) m_Rigidbody.velocity = Vector3.zero;
        }

        void FixedUpdate()
        {
            var active = Abilities.Where(a => a.IsActive).ToList();
            if (active.Count(a => a.Move()) == 0 && !ForceRootMotion && m_Rigidbody != null && !m_Rigidbody.isKinematic)
            {
                var move = LookRotation * (InputVector.magnitude > 1f ? InputVector.normalized : InputVector) * m_MoveSpeed;
                m_Rigidbody.velocity = new Vector3(move.x, m_Rigidbody.velocity.y, move.z);
                if (move.sqrMagnitude > 0.01f)
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(new Vector3(move.x, 0, move.z)), m_RotationSpeed * Time.fixedDeltaTime);
            }
            if (m_AnimatorMonitor != null && active.Count(a => a.UpdateAnimator()) == 0)
            {
                m_AnimatorMonitor.SetHorizontalInputValue(InputVector.x);
                m_AnimatorMonitor.SetForwardInputValue(InputVector.z);
            }
        }
    }

    public class ControllerHandler : MonoBehaviour
    {
        RigidbodyCharacterController m_Controller;
        PlayerInput m_PlayerInput;
        bool m_AllowGameplayInput = true;

        protected virtual void Awake()
        {
            m_Controller = GetComponent<RigidbodyCharacterController>();
            m_PlayerInput = GetComponent<PlayerInput>();
            EventHandler.RegisterEvent<bool>(gameObject, "OnAllowGameplayInput", AllowGameplayInput);
        }

        void AllowGameplayInput(bool allow)
        {
            m_AllowGameplayInput = allow;
            if (!allow && m_Controller != null) m_Controller.InputVector = Vector3.zero;
        }

        void Update()
        {
            if (m_Controller == null || m_PlayerInput == null || !m_AllowGameplayInput) return;
            m_Controller.InputVector = new Vector3(m_PlayerInput.GetAxisRaw("Horizontal"), 0, m_PlayerInput.GetAxisRaw("Vertical"));
            var camera = Utility.FindCamera(gameObject);
            if (camera != null) m_Controller.LookRotation = Quaternion.Euler(0, camera.transform.eulerAngles.y, 0);
        }

        void OnDisable()
        {
            if (m_Controller != null) m_Controller.InputVector = Vector3.zero;
        }

        void OnDestroy() => EventHandler.UnregisterEvent<bool>(gameObject, "OnAllowGameplayInput", AllowGameplayInput);
    }
}
