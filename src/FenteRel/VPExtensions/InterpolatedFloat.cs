using UnityEngine;

namespace FenteRel.VPExtensions
{
    // A value set in FixedUpdate and read in Update, interpolated between the last two fixed steps.
    public class InterpolatedFloat
    {
        private float m_Previous;
        private float m_Current;

        public InterpolatedFloat(float value)
        {
            m_Previous = value;
            m_Current = value;
        }

        public void Set(float value)
        {
            m_Previous = m_Current;
            m_Current = value;
        }

        public float Get()
        {
            return Mathf.Lerp(m_Previous, m_Current, (Time.time - Time.fixedTime) / Time.fixedDeltaTime);
        }
    }
}
