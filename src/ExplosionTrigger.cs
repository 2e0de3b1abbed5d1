/*
 * Makes this object explode when bullet damage brings its health to zero or when a strong enough
 * collision comes from a chosen layer. Bullet hits arrive through the Opsive event registered in
 * OnEnable, and collisions arrive through OnCollisionEnter. Both paths lead to TriggerExplosion,
 * which plays the effects and damages each Health within damageRadius. It also sets health to
 * zero, so neither path fires again until EnableTrigger restores it five seconds later.
 */
using FMODUnity;
using Opsive.ThirdPersonController;
using UnityEngine;

public class ExplosionTrigger : MonoBehaviour {
    public ParticleSystem explosionFx;
    public LayerMask layerOfCollision;
    public float health = 100;
    public float forceStrength = 100;
    public float hitForceDamage = 10f;
    StudioEventEmitter explossionAudio;
    public float damageRadius = 5;

    bool isBlasted = false;

    Collider[] m_HitColliders;
    private void Start() {
        explossionAudio = GetComponent<StudioEventEmitter>();
        // The overlap buffer holds 20 entries, so at most 20 colliders are examined per explosion.
        m_HitColliders = new Collider[20];
    }
    void OnEnable() {
        GetComponent<Collider>().isTrigger = false;
        EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject>(gameObject, "OnHitBullet", OnHitBullet);
    }

    void OnDisable() {

        EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject>(gameObject, "OnHitBullet", OnHitBullet);
    }
    void OnCollisionEnter(Collision other) {
        if (health > 0) {
            // Layer test: a hit on layer 8 gives 1 << 8 = 256, which passes only if bit 256 is set
            // in layerOfCollision.
            if (((1 << other.gameObject.layer) & layerOfCollision.value) != 0) {

                if (other.impulse.magnitude > hitForceDamage) {
                    TriggerExplosion();
                    if (other.gameObject.GetComponent<Rigidbody>() != null) {
                        other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(forceStrength, transform.position, 20, 1f, ForceMode.Impulse);
                    }
                    Invoke("EnableTrigger", 5);
                }
            }
        }
    }

    void OnHitBullet(float hitDamage, Vector3 hitPoint, Vector3 force, GameObject attacker)
    {
        health -= hitDamage;

        // Health can fall below zero; for example, 100 minus three 40-damage hits gives 60, then
        // 20, then -20, which explodes.
        if(health <= 0 && !isBlasted)
            TriggerExplosion();
    }

    public void TriggerExplosion() {
        isBlasted = true;
        health = 0;
        explosionFx.Play();
        Invoke("EnableTrigger", 5);
        explossionAudio.Play();

        // Check the surroundings of the target to see if there are any nearby colliders that need to receive damage.
        var hitCount = Physics.OverlapSphereNonAlloc(transform.position, damageRadius, m_HitColliders);
        Health hitHealth = null;
        for (int i = 0; i < hitCount; ++i)
        {
            hitHealth = m_HitColliders[i].transform.GetComponentInParent<Health>();
            if (hitHealth != null) {
                // Each collider found with a Health in its parents gets a call, so a target with
                // several colliders inside the radius is damaged once per collider.
                hitHealth.Damage(100, transform.position, Vector3.zero, damageRadius, gameObject);
            }
        }

    }

    public void EnableTrigger() {
        health = 100;
        isBlasted = false;
    }
}
