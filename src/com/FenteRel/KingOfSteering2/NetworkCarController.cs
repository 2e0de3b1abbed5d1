/*
 * Acts as a network proxy for a car that lives in a separately instantiated prefab held in
 * linkedCar. The owner's Start broadcasts buffered RPCs in a fixed order: the selected car id, the
 * car configuration as JSON, and, once an upload link exists, the paint texture URL. Other clients
 * receive SpawnNetworkCar, which spawns the prefab at the proxy's pose, registers it with the
 * multiplayer manager, and makes an added PhotonCarTransformSync the view's only observed
 * component. Non-owners also ask the owner for the car's current pose. Nearly every RPC handler
 * dereferences linkedCar, so each one needs the spawn to have happened first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using Newtonsoft.Json;
using UnityEngine.UI;
using FenteRel;
using TorveVel.Templates.CarConfigurations;
using FenteRel.PaintSystem;
using FenteRel.VPExtensions;
using com.FenteRel.KingOfSteering2.DataApi;
using FenteRel.Extentions.EVP5;
using UnityStandardAssets.Cameras;

namespace com.FenteRel.KingOfSteering2
{
    public partial class NetworkCarController : MonoBehaviourPunCallbacks
    {
        //Cache our component reference.
        private PhotonView m_PhotonView;

        /// <summary>
        /// Captured in Awake from the view's owner and kept as a plain actor number.
        /// </summary>
        public int ownerID;

        private CarPropertyAssigner thisCarProperties;
        private GameObject nameText;
        private GameObject carPrefabLink;
        public GameObject linkedCar;

        

        public PhotonView PhotonView
        {
          get 
            {
                // Unity's overloaded bool test also treats a destroyed component as missing, so
                // the getter fetches the PhotonView again instead of returning a dead reference.
                if (!m_PhotonView)
                {
                    m_PhotonView = GetComponent<PhotonView>();
                }
                return m_PhotonView;
            }
            // Allows the view to be injected. A later null or destroyed value is replaced by
            // GetComponent on the next read.
            set { m_PhotonView = value; }
        }

        public void Awake()
        {
            // Requires a PhotonView on this GameObject with an owner assigned by the time Awake
            // runs.
            ownerID = PhotonView.Owner.ActorNumber;
        }

        //Initialization.
        public void Start()
        {
            //Are we Mine?
            if (PhotonView.IsMine)
            {
                //Send Network Car Spawn Call.
                PhotonView.RPC("SpawnNetworkCar", RpcTarget.OthersBuffered, DataManager.Instance.CarConfig.SelectedCarId);
                
                //Send Network Car Other Configs.
                photonView.RPC("OnNetworkCarConfig_RPC", RpcTarget.OthersBuffered,
                    JsonConvert.SerializeObject(DataManager.Instance.networkCarData));
              
                // Started by method name, which only works for a coroutine declared on this
                // behaviour, such as WaitAndSendCarTextureLink.
                StartCoroutine(nameof(WaitAndSendCarTextureLink));
                
                // In this branch linkedCar is dereferenced directly, so the owner's car must
                // already exist through Initialize before Start runs.
                if (SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger)
                {
                    linkedCar.GetComponent<VPEngineStaller>().onEngineBlast += Handle_OnEngineBlast;
                    linkedCar.GetComponent<VPEngineStaller>().onEngineRepair += Handle_OnEngineRepair;
                    linkedCar.GetComponent<VPBurnoutManager>().onRepairTyre += Handle_OnRepairTyre;
                    linkedCar.GetComponent<VPBurnoutManager>().onTyreBlast += Handle_OnTyreBlast;
                }
            }
            else //otherwise request initial position/rotation from the owner.
            {
                // Passes the local actor number so the owner's reply goes to this client only.
                PhotonView.RPC("RequestInitialPositionAndRotation", PhotonView.Owner, PhotonNetwork.LocalPlayer.ActorNumber);
            }
        }
        
        
        
        public void OnDestroy()
        {
            if (nameText != null)
            {
                Destroy(nameText);
            }

            if (PhotonView != null)
            {
                if (PhotonView.IsMine)
                {
                    // Mirrors the Start condition so the handlers are removed only where they were
                    // added.
                    if (SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger)
                    {
                        linkedCar.GetComponent<VPEngineStaller>().onEngineBlast -= Handle_OnEngineBlast;
                        linkedCar.GetComponent<VPEngineStaller>().onEngineRepair -= Handle_OnEngineRepair;
                        linkedCar.GetComponent<VPBurnoutManager>().onRepairTyre -= Handle_OnRepairTyre;
                        linkedCar.GetComponent<VPBurnoutManager>().onTyreBlast -= Handle_OnTyreBlast;
                    }
                }
            }

            // linkedCar and thisCarProperties are assigned together in InitializeCar, so cleanup
            // runs on the properties of the car that is about to be destroyed.
            if (linkedCar)
            {
                thisCarProperties.BeforeDestroyCleanUpCar();
                Destroy(linkedCar);
            }
        }

        IEnumerator WaitAndSendCarTextureLink()
        {
            // Polls once per frame, because yielding 0 waits a single frame, until the upload link
            // becomes non-empty. If it never does, the coroutine runs until this object is
            // destroyed.
            while (string.IsNullOrEmpty(DataApiManager.instance.uploadPaintTextureLink))
            {
                yield return 0;
            }
            
            Debug.LogError("Car Texture Link : " + DataApiManager.instance.uploadPaintTextureLink);
            
            // Buffered so players who join after the upload still receive the texture URL.
            photonView.RPC("OnCarTextureUrl", RpcTarget.OthersBuffered, DataApiManager.instance.uploadPaintTextureLink);
        }

        void Handle_OnEngineBlast()
        {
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
        /// To Toggle Head Light State.
        /// </summary>
        /// <param name="isOn"></param>
        public void ToggleHeadLight(bool isOn)
        {
            // The isOn argument is not sent. Each receiver flips its own headlight state through
            // ToggleHeadLightRpc.
            PhotonView.RPC("ToggleHeadLightRpc", RpcTarget.OthersBuffered);
        }

        /// <summary>
        /// To togele Indicator And Hazard Side Lights State
        /// </summary>
        /// <param name="isOn"></param>
        public void ToggleSideLight(bool isOn)
        {
            // As with headlights, isOn is not sent, and receivers toggle all indicators on their
            // copy.
            PhotonView.RPC("ToggleSideLightRpc", RpcTarget.OthersBuffered);
        }
        
        /// <summary>
        /// Returns player object from photon player ID.
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        Player GetPlayerFromId(int playerID)
        {
            // Linear scan of the room's players by actor number. Returns null when the requester
            // is no longer in the room.
            foreach (Player _p in PhotonNetwork.PlayerList)
            {
                if (_p.ActorNumber == playerID)
                    return _p;
            }

            return null;
        }

        #region Initialize

        
        /// <summary>
        /// Public function to call and create Network RPC from anywhere.
        /// </summary>
        /// <param name="carID"></param>
        public void InitializeNetworkCar(int carID)
        {
            // Uses the id received over the network, not the local selection, to pick the Network
            // variant of the prefab.
            carPrefabLink = DataManager.Instance.carListContainer.GetCarByCarIndexInContainer(carID, CarType.Network);

            InitializeCar(transform.position, transform.rotation);
        }

        /// <summary>
        /// Initializing the car for public view. 
        /// This is an internal method and can located for the first controlling player
        /// and then for the rest of the players.
        /// </summary>
        public void Initialize()
        {
            // Local counterpart of InitializeNetworkCar that uses this client's own selected car
            // id.
            carPrefabLink = DataManager.Instance.carListContainer.GetCarByCarIndexInContainer(DataManager.Instance.CarConfig.SelectedCarId, CarType.Network);

            InitializeCar(transform.position, transform.rotation);
        }

        /// <summary>
        /// This method is called when we want to instantiate a new car into
        /// current position and rotation.
        /// Also spawning the car with appropriate allignment to the ground.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rot"></param>
        void InitializeCar(Vector3 pos, Quaternion rot)
        {
            // The car is spawned as a separate root object at the proxy's pose and is not parented
            // to the proxy. That is why OnDestroy destroys it explicitly.
            linkedCar = Instantiate(carPrefabLink, pos, rot);
            thisCarProperties = linkedCar.GetComponent<CarPropertyAssigner>();
            // Back-reference from the spawned car to this proxy.
            thisCarProperties.attachedNetworkCarView = this;
            
            // Registers the car under the view's owner, not the local player, so remote cars are
            // recorded against the correct player.
            MultiplayerGameManager.Instance.AddPlayerAndCar(PhotonView.Owner, thisCarProperties);
            
            PhotonView.ObservedComponents = new List<Component>();
            PhotonView.ObservedComponents.Clear();
            // Replaces whatever the view observed before, so only the new PhotonCarTransformSync
            // on the spawned car is serialized for this view.
            PhotonView.ObservedComponents.Add(linkedCar.AddComponent<PhotonCarTransformSync>());
            // Gives the sync component this proxy's view, so its data is sent through the proxy.
            linkedCar.GetComponent<PhotonCarTransformSync>().PhotonView = PhotonView;

            
            // UnreliableOnChange sends updates unreliably and only when the observed data changes.
            PhotonView.Synchronization = ViewSynchronization.UnreliableOnChange;
            
            // Called after thisCarProperties is set, because the label targets the spawned car's
            // body cover.
            SetPlayerNameOnCar();
        }

        void SetPlayerNameOnCar()
        {
            string _playerName = PhotonView.Owner.NickName;
           
            nameText = Instantiate(Resources.Load("Text - CarName")) as GameObject;
            nameText.transform.SetParent(MultiplayerGameManager.Instance.carsNameCanvs);
            // The 0.005 scale makes the world-space text 1/200 of its authored size.
            nameText.transform.localScale = Vector3.one * 0.005f;
            nameText.GetComponent<Text>().text = _playerName;
            nameText.GetComponent<CarNameCameraLook>().targetCamera = MultiplayerGameManager.Instance.carCamera.transform;
            nameText.GetComponent<CarNameCameraLook>().target = thisCarProperties.bodyCover.transform;
        }

        #endregion

        #region RPC
        
        /// <summary>
        /// Spawn the selected car for all the user on the server.
        /// </summary>
        /// <param name="carId"></param>
        [PunRPC]
        public void SpawnNetworkCar(int carId)
        {
            // Receiving side of the owner's first buffered call, which builds the remote copy from
            // the sent car id.
            InitializeNetworkCar(carId);
        }

        /// <summary>
        /// Assigning Car Config From Server To Client.
        /// </summary>
        /// <param name="carConfigData"></param>
        [PunRPC]
        public void OnNetworkCarConfig_RPC(string carConfigData)
        {
            // Turns the JSON produced from DataManager's networkCarData back into a
            // NetworkCarConfig and hands it to the spawned car's property assigner.
            var _carConfig = JsonConvert.DeserializeObject<NetworkCarConfig>(carConfigData);
            
            linkedCar.GetComponent<CarPropertyAssigner>().InitializeNetworkCar(_carConfig);
        }

        /// <summary>
        /// On Getting The Texture Url From Elsewhere
        /// </summary>
        /// <param name="carTextureUrl"></param>
        [PunRPC]
        public void OnCarTextureUrl(string carTextureUrl)
        {
            Debug.LogError("Car Texture Link Received : " + carTextureUrl);
            // Passes the URL to the spawned car's CarPainter, which applies the owner's paint.
            linkedCar.GetComponent<CarPainter>().OnCarTextureLinkReceived(carTextureUrl);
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
            // Requires the spawned car to carry a VPBurnoutManager.
            linkedCar.GetComponent<VPBurnoutManager>().SetTirePunctured(axel, tireIndex);
        }


        [PunRPC]
        public void RequestInitialPositionAndRotation(int senderID)
        {
            // Replies with the spawned car's pose, not the proxy's, because the car moves
            // independently of the proxy.
            PhotonView.RPC("OnInitialPositionAndRotation", GetPlayerFromId(senderID), linkedCar.transform.position,
                linkedCar.transform.rotation);
        }

        /// <summary>
        /// Initializing the car with the values send through the PhotonView component on the prefab.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rot"></param>
        [PunRPC]
        public void OnInitialPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            // Applied to the spawned car, so this needs SpawnNetworkCar to have run on this client
            // first.
            linkedCar.transform.position = pos;
            linkedCar.transform.rotation = rot;
        }


        [PunRPC]
        public void CarLockStateChenged(bool state)
        {
            // Writes to the properties cached in InitializeCar, which is the spawned car's
            // CarPropertyAssigner.
            thisCarProperties.IsDoorLocked = state;
        }

        [PunRPC]
        public void ResetEngine()
        {
            // Clears the stall on the spawned car's VPEngineStaller.
            linkedCar.GetComponent<VPEngineStaller>().ResetEngineStall();
        }


        [PunRPC]
        public void ResetTyre()
        {
            linkedCar.GetComponent<VPBurnoutManager>().ResetTyre();
        }

        [PunRPC]
        public void EngineStalled()
        {
            // Marks the spawned car's engine as stalled, matching the owner's engine-blast event.
            linkedCar.GetComponent<VPEngineStaller>().SetEngineStalled();
        }

        [PunRPC]
        public void OnStartEngineAudio()
        {
            // Starts and stops only the remote copy's engine sound through its VPAudioFmod.
            linkedCar.GetComponent<VPAudioFmod>().StartEngine();
        }

        [PunRPC]
        public void OnStopEngineAudio()
        {
            linkedCar.GetComponent<VPAudioFmod>().StopEngine();
        }
        

        [PunRPC]
        public void ToggleHeadLightRpc()
        {
            // Flips whatever headlight state this copy currently has, since no target state is
            // received.
            linkedCar.GetComponent<EVPVehicleLightController>().ToggleHeadLight();
        }

        [PunRPC]
        public void ToggleSideLightRpc()
        {
            // Toggles every indicator on this copy together.
            linkedCar.GetComponent<EVPVehicleLightController>().ToggleAllIndicator();
        }
        #endregion
    }
}
