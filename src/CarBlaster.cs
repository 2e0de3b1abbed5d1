using UnityEngine;
using Opsive.ThirdPersonController;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using Photon.Pun;
using FenteRel.Extentions.EVP5;
using TorveVel.Templates.CarConfigurations;

/// <summary>
/// Causes an explosion that can damage objects with the health component. Can also be used to move objects away from the explosion using rigidbody forces.
/// </summary>
public class CarBlaster : MonoBehaviour
{
    [Tooltip("How far out the explosion affects other objects")]
    public float radius;
    [Tooltip("The amount of force the explosion applies to other Rigidbody objects")]
    public float impactForce;
    [Tooltip("Optionally specify an event to send to the object hit on damage")]
    public string damageEvent = "OnHitBullet";
    [Tooltip("The amount of damage the explosion applies to other objects with the Health component")]
    public float damageAmount;
    [Header("Self Blast Settings")]
    public float health = 100;
    public float forceStrength = 100;
    public float torqueStrength = 200;

    private Collider[] m_HitColliders; // An array containing all of the hit colliders.
    private Transform m_transform; // A cached transform component.

    private CarPropertyAssigner carProperty;
    private Rigidbody carRigidbody;
    private PhotonView photonView;
    float m_lastMaxAngularVelocity;
    float m_mainHelth;
    bool m_blasted;
    float internalForce = 5000f;

    private HashSet<GameObject> m_GameObjectExplosions = new HashSet<GameObject>();

    private void Awake()
    {
        m_transform = transform;
        carProperty = GetComponentInParent<CarPropertyAssigner>();
        carRigidbody = carProperty.GetComponent<Rigidbody>();
        m_lastMaxAngularVelocity = carRigidbody.maxAngularVelocity;
        m_mainHelth = health;
        // Only the first 20 colliders inside the radius are collected; any beyond that are ignored
        // for this blast.
        m_HitColliders = new Collider[20];


    }

    private void OnEnable()
    {
        // Register any events that should be executed on a damage event.
        EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject>(gameObject, "OnHitBullet", OnHitBullet);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject>(gameObject, "OnHitBullet", OnHitBullet);
    }

    public void BlastCar()
    {
        // NonAlloc does not allocate memory each invocation of the method. All of the colliders will be filled in the third parameter.
        var size = Physics.OverlapSphereNonAlloc(m_transform.position, radius, m_HitColliders);
        Health health = null;
        Rigidbody rigidbody = null;
        for (int i = 0; i < size; ++i)
        {
            // A component can be hit by multiple hit points. Ensure multiple events aren't sent to the component.
            if (m_GameObjectExplosions.Contains(m_HitColliders[i].gameObject)){continue;}
            m_GameObjectExplosions.Add(m_HitColliders[i].gameObject);

            // Try to damage the object if the object has health.
            if ((health = m_HitColliders[i].transform.GetComponentInParent<Health>()) != null)
            {
                var direction = m_transform.position - m_HitColliders[i].transform.position;
                // Damage falls off linearly to a floor of 1%, so anything at the edge of the
                // radius still takes some damage.
                var relativeDistance = Mathf.Max(1 - direction.magnitude / radius, 0.01f);
                health.Damage(damageAmount * relativeDistance, m_transform.position, direction.normalized * 0 * relativeDistance, radius, gameObject);
            }
            else if ((rigidbody = Utility.GetComponentForType<Rigidbody>(m_HitColliders[i].gameObject)) != null)
            {
            }

            // Send an event to the object hit.
            if (!string.IsNullOrEmpty(damageEvent))
            {
                EventHandler.ExecuteEvent(m_HitColliders[i].gameObject, damageEvent, damageAmount, m_transform.position, m_transform.forward * -impactForce, gameObject);
            }
        }
        // The set must be cleared so the next blast can hit the same objects again.
        m_GameObjectExplosions.Clear();
        SelfBlast();
        // Health is forced to zero, and the car is reset 5 seconds later through Invoke, which
        // looks the method up by name. Renaming ResetHealth breaks the reset.
        SetZeroHealth();
    }

    void OnHitBullet(float hitDamage, Vector3 hitPoint, Vector3 force, GameObject attacker)
    {
        // Health stays between 0 and its starting value.
        health = Mathf.Clamp(health - hitDamage, 0, m_mainHelth);
        // m_blasted makes the blast happen only once until ResetHealth clears it.
        if (health <= 0 && !m_blasted)
        {
            m_blasted = true;
            // Without a PhotonView the car is local and blasts itself. With one, only the owning
            // client runs the blast.
            if (carProperty.GetPhotonView() == null) { BlastCar(); }

            else if (carProperty.GetPhotonView().IsMine)
            {
                BlastCar();
            }
        }
    }

    public void SetZeroHealth()
    {
        health = 0;
        Invoke("ResetHealth", 5.0f);
    }

    //Self Blast
    void SelfBlast()
    {
        // The force is an impulse, so the car is launched in a single step rather than pushed over
        // time.
        carRigidbody.AddExplosionForce(internalForce, transform.position, 20.0f, 1, ForceMode.Impulse);
    }

    public void ResetHealth()
    {
        health = m_mainHelth;
        m_blasted = false;
    }

    void ResetMaxAngularVelocity()
    {
        carRigidbody.maxAngularVelocity = m_lastMaxAngularVelocity;
    }
}
