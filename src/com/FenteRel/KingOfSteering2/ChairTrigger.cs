/*
 * Offers the local player a sit button at a chair and handles sitting, standing and food. A
 * PlayerControlNetwork that this client owns is recorded on entry, which enables the button;
 * leaving clears it. SitOnChair saves the player's pose on the ChairConfig, marks this chair as
 * the target, then starts the sit ability. StandUpFromChair starts the stand ability only when the
 * player allows it. A successful restaurant purchase spawns the food over Photon at the chair's
 * food target and destroys it 30 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Photon.Pun;
using UnityEngine.AI;
using com.FenteRel.KingOfSteering2.CityBuilder;

namespace com.FenteRel.KingOfSteering2
{
	public class ChairTrigger : MonoBehaviour
	{
		public PlayerControlNetwork detectedPlayer;

		public ChairConfig chairConfig;

		public void OnTriggerEnter(Collider col)
		{
			// GetComponent rather than GetComponentInParent, so only a collider on the player's
			// own object counts.
			PlayerControlNetwork player = col.GetComponent<PlayerControlNetwork>();
			if (player!=null && player.photonView.IsMine)
			{
				detectedPlayer = player;
				InGameUIManager.Instance.gameplayView.ActiveChairSitButton(this);
			}
		}
		public void RestaurantView_onRestaurantPurchaseSuccess(RestaurantItem item, bool success)
		{
			Debug.Log("Food Item Instantialte");
			// PhotonNetwork.Instantiate finds the prefab by name, so the item prefab must be
			// loadable under that name.
			GameObject food = PhotonNetwork.Instantiate(item.itemPrefab.name, chairConfig.foodTarget.position, Quaternion.identity);
			// The coroutine runs on this trigger, so disabling or destroying it cancels the timed
			// removal.
			StartCoroutine(WaitAndDeleteFood(food));
			
		}
		IEnumerator WaitAndDeleteFood(GameObject foodItem)
		{
			yield return new WaitForSeconds(30);
			PhotonNetwork.Destroy(foodItem);
		}
		public void OnTriggerExit(Collider col)
		{
			PlayerControlNetwork player = col.GetComponent<PlayerControlNetwork>();
			if (player != null && player.photonView.IsMine)
			{
				InGameUIManager.Instance.gameplayView.DeactiveChairSitButton();
				detectedPlayer = null;
			}
		}
		/// <summary>
		/// Requires detectedPlayer, so it must be called while the owned player is inside the
		/// trigger.
		/// </summary>
		public void SitOnChair()
		{
			chairConfig.positionBeforeChairSit = detectedPlayer.transform.position;
			chairConfig.rotationBeforeChairSit = detectedPlayer.transform.rotation;
			chairConfig.SetTargetChair();

			detectedPlayer.StartSitAbility(chairConfig);
        }
        public bool StandUpFromChair()
        {
            // When CanStartStandAbility refuses, nothing changes and false is returned.
            if (detectedPlayer.CanStartStandAbility())
            {
                detectedPlayer.StartStandUpFromChairAbility(chairConfig);
                return true;
            }

            return false;

        }
	}
}
