/*
 * Holds the points a seated player and a waiter use at one chair, plus the pose saved before
 * sitting. Start calls SharedManager.InitializeSharedFields on the game manager object for the
 * current mode, which binds m_TargetChair. SetTargetChair then writes this chair into that shared
 * property, so it must run after Start.
 */
using Opsive.ThirdPersonController;
using UnityEngine;
using UnityEngine.AI;
using Opsive.UltimateInventorySystem.UI.Views.ItemActionViews;
using static Opsive.Shared.Game.StateInfo;
using Opsive.ThirdPersonController.Abilities;
using com.FenteRel.KingOfSteering2.CityBuilder;

namespace com.FenteRel.KingOfSteering2
{
	public class ChairConfig : MonoBehaviour
	{
		public Transform foodTarget;

		public Transform waiterTarget;
		public WaiterInteractor waiter;

		public Transform chairMoveTragetPoint;


        /// <summary>
        /// Written by ChairTrigger.SitOnChair just before the sit ability starts.
        /// </summary>
        public Vector3 positionBeforeChairSit;
        public Quaternion rotationBeforeChairSit;
        private SharedProperty<ChairConfig> m_TargetChair;

        private void Start()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                SharedManager.InitializeSharedFields(MultiplayerGameManager.Instance.gameObject, this);
            }
            else
            {
                SharedManager.InitializeSharedFields(GameManager.Instance.gameObject, this);
            }
        }
        public void SetTargetChair()
        {
            m_TargetChair.Set(this);
        }
    }
}
