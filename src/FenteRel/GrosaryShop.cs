/*
 * Tracks the players inside the shop and listens for their item use while they are there. Each use
 * makes kumar fire at a randomly chosen waiter point.
 */
using System.Collections.Generic;
using UnityEngine;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.KingOfSteering2.CityBuilder;
using System;
using UnityEngine.AI;

namespace FenteRel {
    public class GrosaryShop : MonoBehaviour {

        public KumarInteractor kumar;
        public List<PlayerControlNetwork> playersInRestaurent;
        public List<Transform> waiterStreamingPoints;

        public void AddPlayerInsideRestaurent(PlayerControlNetwork player) {
            playersInRestaurent.Add(player);
            Opsive.ThirdPersonController.EventHandler.RegisterEvent(player.gameObject, "OnItemUse", OnItemUse);
        }

        public void RemovePlayerFromRestaurent(PlayerControlNetwork player) {
            playersInRestaurent.Remove(player);
            Opsive.ThirdPersonController.EventHandler.UnregisterEvent(player.gameObject, "OnItemUse", OnItemUse);
        }

        private void OnItemUse() {
            // Integer Random.Range excludes the upper bound, so three points give index 0, 1 or 2.
            kumar.FireOnRestaurent(waiterStreamingPoints[UnityEngine.Random.Range(0, waiterStreamingPoints.Count)].position);
        }
    }
}
