/*
 * Extends character health for Photon. Only the owning client runs the death handling when health
 * runs out, and it then raises SendDieOnNetwork with the position and force. When an
 * OnDieRpcReceive event arrives, the same local death handling runs on that copy. DieLocal
 * broadcasts the death details, spawns the configured death objects and removes the configured
 * destroyed objects.
 */
using Opsive.ThirdPersonController;
using Photon.Pun;
using UnityEngine;

public class NetworkCharacterHealth : CharacterHealth
{

    public PhotonView _photonView;

    /// <summary>
    /// Looked up on first access and cached, so Die can use it without depending on Awake order.
    /// </summary>
    public PhotonView PhotonView
    {
        get
        {
            if (this._photonView == null)
            {
                this._photonView = GetComponent<PhotonView>();
            }

            return _photonView;

        }
    }

    void OnEnable()
    {
        EventHandler.RegisterEvent<Vector3, Vector3>(this.gameObject, "OnDieRpcReceive", OnDieRpcReceive);
    }

    void OnDisable()
    {
        EventHandler.UnregisterEvent<Vector3, Vector3>(this.gameObject, "OnDieRpcReceive", OnDieRpcReceive);
    }


    private void Update()
    {

        // Pressing Q applies 10 damage with zero position and force.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Log("Damange");
            Damage(10.0f, Vector3.zero, Vector3.zero);
        }

    }



    public void OnDieRpcReceive(Vector3 position, Vector3 force)
    {

        Debug.Log("Die RPC Received");
        // The event carries only position and force, so this character's own GameObject is passed
        // as the attacker.
        DieLocal(position, force, this.gameObject);
    }


    protected override void Die(Vector3 position, Vector3 force, GameObject attacker)
    {
        // On copies owned by other players Die does nothing; they die only through
        // OnDieRpcReceive.
        if (PhotonView.IsMine)
        {
            DieLocal(position, force, attacker);

            EventHandler.ExecuteEvent(this.gameObject, "SendDieOnNetwork", position, force);

        }

    }



    private void DieLocal(Vector3 position, Vector3 force, GameObject attacker)
    {

        // The character is no longer alive. Broadcast the event.

        EventHandler.ExecuteEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeathDetails", force, position, attacker);

        // The death effect can be set externally by using a SpawnedObject.
        for (int i = 0; i < m_SpawnedObjectsOnDeath.Length; ++i)
        {
            var spawnedObject = ObjectPool.Instantiate(m_SpawnedObjectsOnDeath[i], transform.position, transform.rotation);
            // Any explosions which are spawned on death should have the attacker set as the originator.
            Explosion explosion;
            if ((explosion = Utility.GetComponentForType<Explosion>(spawnedObject)) != null)
            {
                explosion.Originator = gameObject;
            }
        }

        // Effects should be reset or destroyed.
        for (int i = 0; i < m_DestroyedObjectsOnDeath.Length; ++i)
        {
            // Objects that came from the pool go back through ObjectPool.Destroy; the rest go
            // through Unity's Destroy.
            if (ObjectPool.SpawnedWithPool(m_DestroyedObjectsOnDeath[i]))
            {
                ObjectPool.Destroy(m_DestroyedObjectsOnDeath[i]);
            }
            else {
                Destroy(m_DestroyedObjectsOnDeath[i]);
            }
        }



    }
}
