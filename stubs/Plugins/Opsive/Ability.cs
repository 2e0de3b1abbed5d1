// Stand-in for Opsive's third-person controller Ability: a character ability started and stopped by the game or the controller, with the callbacks the game's abilities override.
using UnityEngine;

namespace Opsive.ThirdPersonController.Abilities
{
    public abstract class Ability : MonoBehaviour
    {
        [SerializeField] protected string m_InputName = "";

        protected GameObject m_GameObject;
        protected Transform m_Transform;
        protected RigidbodyCharacterController m_Controller;
        protected AnimatorMonitor m_AnimatorMonitor;
        protected Animator m_Animator;
        protected SharedMethod<bool> m_IndependentLook;

        public string InputName => m_InputName;
        public bool IsActive { get; private set; }
        public int Index => System.Array.IndexOf(m_Controller.Abilities, this);

        protected virtual void Awake()
        {
            m_GameObject = gameObject;
            m_Transform = transform;
            m_Controller = GetComponent<RigidbodyCharacterController>();
            m_AnimatorMonitor = GetComponent<AnimatorMonitor>();
            m_Animator = GetComponent<Animator>();
            SharedManager.InitializeSharedFields(m_GameObject, this);
        }

        protected virtual void Start() { }

        public virtual bool CanStartAbility() => true;
        public virtual bool CanStartAbility(Ability ability) => false;
        public virtual bool CanStopAbility() => true;

        public void StartAbility()
        {
            if (IsActive) return;
            IsActive = true;
            AbilityStarted();
        }

        protected virtual void AbilityStarted()
        {
            EventHandler.ExecuteEvent<Ability>(m_GameObject, "OnAbilityStart", this);
            if (m_AnimatorMonitor != null) m_AnimatorMonitor.DetermineStates();
        }

        public void StopAbility() => StopAbility(false);
        public void StopAbility(bool fromServer)
        {
            if (!IsActive) return;
            IsActive = false;
            AbilityStopped();
        }

        protected virtual void AbilityStopped()
        {
            EventHandler.ExecuteEvent<Ability>(m_GameObject, "OnAbilityStop", this);
            if (m_AnimatorMonitor != null) m_AnimatorMonitor.DetermineStates();
        }

        public virtual string GetDestinationState(int layer) => string.Empty;
        public virtual bool Move() => false;
        public virtual bool CheckGround() => true;
        public virtual bool UpdateAnimator() => false;
        public virtual bool CanUseIK(int layer) => true;
        public virtual bool CanHaveItemEquipped() => true;
        public virtual bool CanInteractItem() => true;
    }
}
