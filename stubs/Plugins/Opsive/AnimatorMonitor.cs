// Stand-in for Opsive's third-person controller AnimatorMonitor: keeps the animator values and cross-fades each layer to the state the active abilities ask for.
using System.Linq;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class AnimatorMonitor : MonoBehaviour
    {
        [SerializeField] protected string m_BaseState = "Movement";
        [SerializeField] protected string m_UpperState = "Idle";
        [SerializeField] protected float m_TransitionDuration = 0.2f;

        protected Animator m_Animator;
        readonly string[] m_States = new string[2];

        public int BaseLayerIndex => 0;
        public int UpperLayerIndex => 1;
        public float HorizontalInputValue { get; private set; }
        public float ForwardInputValue { get; private set; }
        public float YawValue { get; private set; }
        public int StateValue { get; private set; }
        public int IntDataValue { get; private set; }
        public float FloatDataValue { get; private set; }

        protected virtual void Awake() => m_Animator = GetComponent<Animator>();
        protected virtual void Start() => DetermineStates();

        public void SetHorizontalInputValue(float value) => HorizontalInputValue = value;
        public void SetForwardInputValue(float value) => ForwardInputValue = value;
        public void SetYawValue(float value) => YawValue = value;
        public void SetStateValue(int value) => StateValue = value;
        public void SetIntDataValue(int value) => IntDataValue = value;
        public void SetFloatDataValue(float value) => FloatDataValue = value;

        public void DetermineStates()
        {
            var active = GetComponents<Ability>().Where(a => a.IsActive).ToList();
            for (int layer = 0; layer < m_States.Length; layer++)
            {
                var state = active.Select(a => a.GetDestinationState(layer)).FirstOrDefault(s => !string.IsNullOrEmpty(s))
                    ?? (layer == BaseLayerIndex ? m_BaseState : m_UpperState);
                if (state == m_States[layer]) continue;
                m_States[layer] = state;
                CrossFade(Animator.StringToHash(state), m_TransitionDuration, layer, 0, 1);
            }
        }

        public virtual void CrossFade(int stateHash, float normalizedDuration, int layer, float normalizedTime, float speedMultiplier)
        {
            if (m_Animator == null) return;
            m_Animator.CrossFade(stateHash, normalizedDuration, layer, normalizedTime);
            if (layer == BaseLayerIndex) m_Animator.speed = speedMultiplier;
        }

        // Animation events call this to raise the named event on the character.
        public void ExecuteEvent(string eventName) => EventHandler.ExecuteEvent(gameObject, eventName);
    }
}
