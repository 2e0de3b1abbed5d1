/*
 * Keeps one car's state in step across Photon clients using components on the car's own
 * GameObject. In Start every copy attaches a floating name label. Non-owners then ask the owner
 * for the car's pose. In the Tafger level, the owner subscribes to engine-stall and tyre events
 * and forwards each one to other players as a buffered RPC. The [PunRPC] methods run on the
 * receiving clients and apply each change to the matching local component. OnDestroy removes the
 * label and, for the owner, undoes the subscriptions.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TorveVel.Templates.CarConfigurations;
using FenteRel.VPExtensions;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class NetworkCar : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// Used for every RPC send, while SetPlayerNameOnCar reads the inherited photonView
        /// property instead.
        /// </summary>
        public PhotonView PhotonView;

        private CarPropertyAssigner thisCarProperties;
        private GameObject nameText;

        private void Awake()
        {
            // Cached in Awake because SetPlayerNameOnCar, called from Start, reads bodyCover from
            // it.
            thisCarProperties = GetComponent<CarPropertyAssigner>();
        }

        void Start()
        {
            SetPlayerNameOnCar();

            // This is a none controlling player.
            if (!PhotonView.IsMine)
            {
                // Sends this client's actor number so the owner can reply to this player alone
                // through RequestInitialPositionAndRotation.
                PhotonView.RPC("RequestInitialPositionAndRotation", PhotonView.Owner, PhotonNetwork.LocalPlayer.ActorNumber);
            }
            else        // This is the controlling player.
            {
                if (SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger)
                {
                    // Only the owner subscribes, so each event is broadcast once, from the car's
                    // controlling client.
                    GetComponent<VPEngineStaller>().onEngineBlast += Handle_OnEngineBlast;
                    GetComponent<VPEngineStaller>().onEngineRepair += Handle_OnEngineRepair;
                    GetComponent<VPBurnoutManager>().onRepairTyre += Handle_OnRepairTyre;
                    GetComponent<VPBurnoutManager>().onTyreBlast += Handle_OnTyreBlast;
                }
            }
        }

        private void OnDestroy()
        {
            // The label is parented to the shared name canvas, not to this car, so it is not
            // destroyed with the car and must be removed here.
            if (nameText != null)
            {
                Destroy(nameText);
            }

            if (PhotonView != null)
            {
                if (PhotonView.IsMine)
                {
                    // Mirrors the Start condition, so the handlers are removed only where they
                    // were added.
                    if (SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger)
                    {
                        GetComponent<VPEngineStaller>().onEngineBlast -= Handle_OnEngineBlast;
                        GetComponent<VPEngineStaller>().onEngineRepair -= Handle_OnEngineRepair;
                        GetComponent<VPBurnoutManager>().onRepairTyre -= Handle_OnRepairTyre;
                        GetComponent<VPBurnoutManager>().onTyreBlast -= Handle_OnTyreBlast;
                    }
                }
            }
        }

        void Handle_OnEngineBlast()
        {
            // OthersBuffered skips the sender and stores the call on the server, so players who
            // join later replay it too.
            PhotonView.RPC("EngineStalled", RpcTarget.OthersBuffered);
        }

        void Handle_OnEngineRepair()
        {
            PhotonView.RPC("ResetEngine", RpcTarget.OthersBuffered);
        }

        void Handle_OnRepairTyre()
        {
            PhotonView.RPC("ResetTyre", RpcTarget.OthersBuffered);
        }

        void Handle_OnTyreBlast(int tyreIndex)
        {
            // The axle is always sent as Rear, and only the tyre index comes from the event.
            PhotonView.RPC("OnTirePuncture", RpcTarget.OthersBuffered, AxelType.Rear, tyreIndex);
        }

        public void SendCarLockChangedRPC(bool state)
        {
            PhotonView.RPC("CarLockStateChenged", RpcTarget.OthersBuffered, state);
        }

        public void StartEngineAudio()
        {
            PhotonView.RPC("OnStartEngineAudio", RpcTarget.OthersBuffered);
        }

        public void StopEngineAudio()
        {
            PhotonView.RPC("OnStopEngineAudio", RpcTarget.OthersBuffered);
        }

        /// <summary>
        /// Destroys every ConfigurableJoint in this object and its children, together with the
        /// Rigidbody on each joint's transform.
        /// </summary>
        void DisableAllInnerJoints()
        {
            ConfigurableJoint[] _confJoints = GetComponentsInChildren<ConfigurableJoint>();
            for (int i = 0; i < _confJoints.Length; i++)
            {
                Transform _childTr = _confJoints[i].transform;
                Destroy(_confJoints[i]);
                Destroy(_childTr.GetComponent<Rigidbody>());
            }
        }

        void SetPlayerNameOnCar()
        {
            string _playerName = photonView.Owner.NickName;

            // Loads the label prefab from Resources by name. The 0.005 scale makes the world-space
            // text 1/200 of its authored size.
            nameText = Instantiate(Resources.Load("Text - CarName")) as GameObject;
            nameText.transform.SetParent(MultiplayerGameManager.Instance.carsNameCanvs);
            nameText.transform.localScale = Vector3.one * 0.005f;
            nameText.GetComponent<Text>().text = _playerName;
            nameText.GetComponent<CarNameCameraLook>().targetCamera = MultiplayerGameManager.Instance.carCamera.transform;
            // The label follows the body cover and turns toward the multiplayer car camera.
            nameText.GetComponent<CarNameCameraLook>().target = thisCarProperties.bodyCover.transform;
        }

        /// <summary>
        /// Linear scan of the room's players by actor number. Returns null when no player matches,
        /// for example after that player has left.
        /// </summary>
        Player GetPhotonPlayerByID(int id)
        {
            foreach (Player _p in PhotonNetwork.PlayerList)
            {
                if (_p.ActorNumber == id)
                    return _p;
            }

            return null;
        }


        /// <summary>
        /// To punctured the back tire of 
        /// the network player.
        /// </summary>
        /// <param name="axel"></param>
        /// <param name="tireIndex"></param>
        [PunRPC]
        public void OnTirePuncture(AxelType axel, int tireIndex)
        {
            // Runs on receivers and applies the puncture to the local burnout manager, which this
            // call requires to be present.
            GetComponent<VPBurnoutManager>().SetTirePunctured(axel, tireIndex);
        }


        [PunRPC]
        public void RequestInitialPositionAndRotation(int senderID)
        {
            // Runs on the owner and replies only to the requester with the car's current
            // transform, so other clients are not moved.
            PhotonView.RPC("OnInitialPositionAndRotation", GetPhotonPlayerByID(senderID), transform.position,
                transform.rotation);
        }

        /// <summary>
        /// Initializing the car with the values send through the PhotonView component on the prefab.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rot"></param>
        [PunRPC]
        public void OnInitialPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            // Sets the transform directly, placing the car in one step rather than moving it
            // gradually.
            transform.position = pos;
            transform.rotation = rot;
        }


        [PunRPC]
        public void CarLockStateChenged(bool state)
        {
            // Receiving side of SendCarLockChangedRPC, which stores the door lock state on the
            // car's properties.
            thisCarProperties.IsDoorLocked = state;
        }

        [PunRPC]
        public void ResetEngine()
        {
            GetComponent<VPEngineStaller>().ResetEngineStall();
        }


        [PunRPC]
        public void ResetTyre()
        {
            GetComponent<VPBurnoutManager>().ResetTyre();
        }

        [PunRPC]
        public void EngineStalled()
        {
            GetComponent<VPEngineStaller>().SetEngineStalled();
        }

        [PunRPC]
        public void OnStartEngineAudio()
        {
            GetComponent<VPAudioFmod>().StartEngine();
        }

        [PunRPC]
        public void OnStopEngineAudio()
        {
            GetComponent<VPAudioFmod>().StopEngine();
        }
    }
}
