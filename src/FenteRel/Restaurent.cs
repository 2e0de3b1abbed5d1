using com.FenteRel.KingOfSteering2;
using System.Collections.Generic;
using Opsive.ThirdPersonController;
using UnityEngine;
using com.FenteRel.KingOfSteering2.CityBuilder;

namespace FenteRel
{
    /// <summary>
    /// Tracks which players are inside and makes the waiter react whenever one of them uses an
    /// item.
    /// </summary>
    public class Restaurent : MonoBehaviour
    {
        public WaiterInteractor waiter;
        public List<PlayerControlNetwork> playersInRestaurent;
        public List<Transform> waiterStreamingPoints;


        /// <summary>
        /// On player come in the restaurent
        /// </summary>
        /// <param name="player"></param>
        public void AddPlayerInsideRestaurent(PlayerControlNetwork player)
        {
            // No duplicate check, so a player whose collider enters twice is listed and registered
            // twice.
            playersInRestaurent.Add(player);
            // Each add registers one handler, so enter and exit must stay paired or OnItemUse
            // fires more than once per use.
            EventHandler.RegisterEvent(player.gameObject,"OnItemUse", OnItemUse);
        }

        /// <summary>
        /// On Player go out of the restaurent
        /// </summary>
        /// <param name="player"></param>
        public void RemovePlayerFromRestaurent(PlayerControlNetwork player)
        {
            playersInRestaurent.Remove(player);
            EventHandler.UnregisterEvent(player.gameObject, "OnItemUse", OnItemUse);
        }

        /// <summary>
        /// On Item use within restaurent
        /// </summary>
        void OnItemUse()
        {
            // Random.Range with int bounds excludes the max, so every point can be picked; an
            // empty list throws here.
            waiter.FireOnRestaurent(waiterStreamingPoints[Random.Range(0, waiterStreamingPoints.Count)].position);
        }
    }
}
