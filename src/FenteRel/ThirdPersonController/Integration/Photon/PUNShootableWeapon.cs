/*
 * Shares a weapon's aim between the owner and its replicas. On the owning client, a per-frame
 * coroutine writes the computed fire direction into the parent PlayerControlNetwork. On other
 * clients, FireDirection returns that stored value instead of computing one. The hitscan damage
 * can also be set at runtime.
 */
using com.FenteRel.KingOfSteering2;
using Opsive.ThirdPersonController;
using System.Collections;
using UnityEngine;

namespace FenteRel.ThirdPersonController.Integration.Photon
{
    public class PUNShootableWeapon : ShootableWeapon
    {

        private PlayerControlNetwork m_networkCharacter;

        public override void Awake()
        {
            base.Awake();
            m_networkCharacter = GetComponentInParent<PlayerControlNetwork>();
        }



        public void OnEnable()
        {
            // Started by name so StopCoroutine with the same string can end it on disable.
            StartCoroutine("DoCustomUpdate");
        }
        public void OnDisable()
        {
            StopCoroutine("DoCustomUpdate");
        }

        private void CustomUpdate()
        {
            if (m_networkCharacter != null && m_networkCharacter.PhotonView.IsMine)
            {
                m_networkCharacter.m_TargetLookDirectionLookPoint = FireDirection();
            }


        }



        protected override Vector3 FireDirection()
        {

            // Without a PlayerControlNetwork in the parents, or on the owner, the base calculation
            // is used.
            if (m_networkCharacter != null && !m_networkCharacter.PhotonView.IsMine)
            {
                return m_networkCharacter.m_TargetLookDirectionLookPoint;
            }
            else
            {
                return base.FireDirection();

            }



        }


        public void SetHitScaneDamageAmount(float amount)
        {
            m_HitscanDamageAmount = amount;
        }


        IEnumerator DoCustomUpdate()
        {

            while (true)
            {

                CustomUpdate();

                // Yielding 0 resumes the loop on the next frame.
                yield return 0;

            }

        }


    }

}
