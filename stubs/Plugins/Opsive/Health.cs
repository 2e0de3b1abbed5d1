// Stand-in for Opsive's third-person controller Health, CharacterHealth, ObjectPool and Explosion: damage lowers health, death at zero raises the death events, respawn restores it.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class Health : MonoBehaviour
    {
        [SerializeField] protected float m_MaxHealth = 100;
        [SerializeField] protected GameObject[] m_SpawnedObjectsOnDeath = new GameObject[0];
        [SerializeField] protected GameObject[] m_DestroyedObjectsOnDeath = new GameObject[0];

        protected GameObject m_GameObject;
        protected Transform m_Transform;
        float m_CurrentHealth;

        public float CurrentHealth => m_CurrentHealth;
        public bool IsAlive() => m_CurrentHealth > 0;

        protected virtual void Awake()
        {
            m_GameObject = gameObject;
            m_Transform = transform;
            m_CurrentHealth = m_MaxHealth;
            EventHandler.RegisterEvent(m_GameObject, "OnRespawn", OnRespawn);
        }

        public void Damage(float amount, Vector3 position, Vector3 force) => Damage(amount, position, force, 0, null);

        public virtual void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker)
        {
            if (!IsAlive()) return;
            m_CurrentHealth = Mathf.Max(m_CurrentHealth - amount, 0);
            EventHandler.ExecuteEvent(m_GameObject, "OnHealthDamageDetails", amount, position, force, attacker);
            if (!IsAlive()) Die(position, force, attacker);
        }

        public void Heal(float amount) { if (IsAlive()) m_CurrentHealth = Mathf.Clamp(m_CurrentHealth + amount, 0, m_MaxHealth); }

        protected virtual void Die(Vector3 position, Vector3 force, GameObject attacker)
        {
            EventHandler.ExecuteEvent(m_GameObject, "OnDeath");
            EventHandler.ExecuteEvent(m_GameObject, "OnDeathDetails", force, position, attacker);
            foreach (var spawned in m_SpawnedObjectsOnDeath) ObjectPool.Instantiate(spawned, m_Transform.position, m_Transform.rotation);
            foreach (var destroyed in m_DestroyedObjectsOnDeath)
                if (ObjectPool.SpawnedWithPool(destroyed)) ObjectPool.Destroy(destroyed); else Destroy(destroyed);
        }

        protected virtual void OnRespawn() => m_CurrentHealth = m_MaxHealth;
    }

    public class CharacterHealth : Health { }

    public class ObjectPool : MonoBehaviour
    {
        static readonly HashSet<GameObject> s_Spawned = new HashSet<GameObject>();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var instance = Object.Instantiate(original, position, rotation);
            s_Spawned.Add(instance);
            return instance;
        }

        public static bool SpawnedWithPool(GameObject instance) => s_Spawned.Contains(instance);

        public static void Destroy(GameObject instance)
        {
            s_Spawned.Remove(instance);
            Object.Destroy(instance);
        }
    }

    public class Explosion : MonoBehaviour
    {
        public GameObject Originator { get; set; }
    }
}
