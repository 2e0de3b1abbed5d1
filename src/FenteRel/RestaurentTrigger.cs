/*
 * Forwards players who enter or leave this trigger collider to the linked Restaurent, which lists
 * them and listens for their item use while they are inside.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;


namespace FenteRel
{
    public class RestaurentTrigger : MonoBehaviour
    {
        public Restaurent parentRestaurent;

        private void OnTriggerEnter(Collider c)
        {
            PlayerControlNetwork p = c.GetComponent<PlayerControlNetwork>();
            // Only colliders carrying a PlayerControlNetwork are forwarded. The restaurant adds a
            // player on every enter, so enter and exit events need to stay paired.
            if (p != null)
                parentRestaurent.AddPlayerInsideRestaurent(p);
            
        }

        private void OnTriggerExit(Collider c)
        {
            PlayerControlNetwork p = c.GetComponent<PlayerControlNetwork>();
            if (p != null)
                parentRestaurent.RemovePlayerFromRestaurent(p);
        }

    }
}
