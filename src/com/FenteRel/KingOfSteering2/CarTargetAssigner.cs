/*
 * Gives the FollowTarget component on this object its target, polling each frame until a target
 * exists, then removes itself.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

namespace com.FenteRel.KingOfSteering2
{
    public class CarTargetAssigner : MonoBehaviour
    {
        public TargetFollowType followType;

        private void Update()
        {
            // The camera case resolves at once through Camera.main, so it never waits.
            if (followType == TargetFollowType.Camera)
            {
                GetComponent<FollowTarget>().target = Camera.main.transform;
                // Destroying this component leaves the GameObject and its FollowTarget in place
                // and ends the polling.
                Destroy(this);
            }
            else if(DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                // Local games wait until the game manager has a player; any other game type waits
                // for the multiplayer networked character instead.
                if (GameManager.Instance.player)
                {
                    GetComponent<FollowTarget>().target = GameManager.Instance.player.transform;
                    Destroy(this);
                }
            }
            else
            {
                if (MultiplayerGameManager.Instance.networkCharacter)
                {
                    GetComponent<FollowTarget>().target = MultiplayerGameManager.Instance.networkCharacter.transform;
                    Destroy(this);
                }
            }
        }
    }
}
