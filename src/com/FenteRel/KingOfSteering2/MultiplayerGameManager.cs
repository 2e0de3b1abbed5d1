/*
 * Sets up and runs the networked match for the local player. On Start it spawns the player's car
 * and on-foot character through Photon at random spawn points, then connects them to the camera,
 * minimap, input, UI and GameManager singletons. Two dictionaries keyed by Photon Player link
 * players to their cars and characters: other code fills them through AddPlayerAndCar and
 * AddPlayerAndCharacter, the lookup methods search them, and a room-leave event removes entries.
 * Static events are subscribed in OnEnable and removed in OnDisable. OnDestroy disconnects from
 * Photon and empties several static lookup and event tables.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteRel.Extentions.EVP5;
using com.FenteRel.Network;
using Photon.Pun;
using Photon.Realtime;
using FenteRel.VehicleCamera;
using com.FenteRel.VehicleInput;
using Opsive.ThirdPersonController;
using TorveVel.Templates.CarConfigurations;
using I2.Loc;
using System.Collections;
using VehiclePhysics;

namespace com.FenteRel.KingOfSteering2
{
    public class MultiplayerGameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and set back to null in OnDestroy, so it is null before this manager wakes
        /// and after it is destroyed.
        /// </summary>
        public static MultiplayerGameManager Instance;
        public Transform[] spawnPoints;
        /// <summary>
        /// Filled only through AddPlayerAndCar. Dictionary.Add throws if the same Player is added
        /// twice.
        /// </summary>
        private Dictionary<Player, CarPropertyAssigner> listPlayerCars;
        private Dictionary<Player, PlayerControlNetwork> listPlayerCharacters;
        public global::FenteRel.VehicleCamera.CameraController carCamera;
        public bl_MiniMap miniMap;
        public CarPropertyAssigner playerCar;
        public PlayerControlNetwork networkCharacter;
        public Transform carsNameCanvs;
        /// <summary>
        /// Taken from the local car in SpawnCar. Update copies its burnout value into DataManager
        /// every frame.
        /// </summary>
        private VPBurnoutManager burnoutManager;



        private ChairConfig m_targetChair;


        private ChairConfig SharedProperty_TargetChair
        {
            set { m_targetChair = value; }
            get { return m_targetChair; }
        }

        //===================================================================================
        // Unity callback methods
        //===================================================================================

        private void Awake()
        {
            Instance = this;
            listPlayerCars = new Dictionary<Player, CarPropertyAssigner>();
            listPlayerCharacters = new Dictionary<Player, PlayerControlNetwork>();
            // Disabling the component in Awake keeps Start and Update from running for local
            // games, so nothing is spawned over Photon. SharedManager registration below still
            // happens.
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                enabled = false;
            }
            
            SharedManager.Register(this);
        }

        private void Start()
        {

            StartCoroutine("WaitAndHideLoadingView");
            // Replaces the dictionaries made in Awake, so any entries added between Awake and
            // Start are dropped.
            listPlayerCars = new Dictionary<Player, CarPropertyAssigner>();
            listPlayerCharacters = new Dictionary<Player, PlayerControlNetwork>();
            // The car and the character each pick a spawn point on their own, so both can land on
            // the same point.
            SpawnCar();
            SpawnPlayer();
            // A null result from the lookup just skips the weapon-use call.
            WeaponConfig weapon = DataManager.Instance.GetWeaponConfigById(DataManager.Instance.selectedWeaponID);
            if (weapon != null)
            {
                weapon.OnWeaponUse();
            }
        }

        private void OnEnable()
        {


            RegisterCallBacks();
        }

        private void OnDisable()
        {
            DeRegisterCallBacks();
        }

        private void OnDestroy()
        {

            // The static tables below are cleared and then replaced with new empty instances. Any
            // code still holding the old references sees empty tables.
            PhotonNetwork.Disconnect();

            Utility.s_TypeLookup.Clear();
            Utility.s_TypeLookup = new Dictionary<string, System.Type>();

            Utility.s_GameObjectCameraMap.Clear();
            Utility.s_GameObjectCameraMap = new Dictionary<GameObject, Camera>();

            Utility.s_GameObjectComponentMap.Clear();
            Utility.s_GameObjectComponentMap = new Dictionary<GameObject, Dictionary<System.Type, Component>>();

            EventHandler.s_EventTable.Clear();
            EventHandler.s_EventTable = new Dictionary<object, Dictionary<string, System.Delegate>>();

            EventHandler.s_GlobalEventTable.Clear();
            EventHandler.s_GlobalEventTable = new Dictionary<string, System.Delegate>();

            SharedManager.ownerList.Clear();

            Instance = null;
        }

        private void Update()
        {
            // Unity's bool conversion is false when the component is missing or destroyed, so the
            // copy stops once the car is gone.
            if (burnoutManager)
            {
                DataManager.Instance.burnout = burnoutManager.burnout;
            }
        }


        /// <summary>
        /// Searches the whole Photon room player list, not the local dictionaries, and returns null
        /// when no actor number matches.
        /// </summary>
        public Player GetPlayerById(int id)
        {

            foreach (Player player in PhotonNetwork.PlayerList)
            {

                if (player.ActorNumber == id)
                {
                    return player;
                }
            }
            return null;
        }

        public void PlaceNetworkBuildings()
        {
        }

        #region Network Managment
        /// <summary>
        /// Includes only players registered with a car. A player who has only a character entry is
        /// left out.
        /// </summary>
        public List<Player> GetAllConnectedPhotonPlayers()
        {
            List<Player> photonPlayers = new List<Player>();

            foreach (KeyValuePair<Player, CarPropertyAssigner> playerCar in listPlayerCars)
            {
                photonPlayers.Add(playerCar.Key);
            }

            return photonPlayers;
        }

        public void AddPlayerAndCar(Player player, CarPropertyAssigner car)
        {
            listPlayerCars.Add(player, car);
        }

        public void AddPlayerAndCharacter(Player player, PlayerControlNetwork character)
        {
            listPlayerCharacters.Add(player, character);
        }

        /// <summary>
        /// Uses a linear scan instead of the indexer, so an unknown player gives null rather than
        /// KeyNotFoundException.
        /// </summary>
        public CarPropertyAssigner GetCar(Player player)
        {
            foreach (KeyValuePair<Player, CarPropertyAssigner> playerCar in listPlayerCars)
            {
                if (playerCar.Key == player)
                {
                    return playerCar.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Two steps: the actor number is turned into a Player key with GetPhotonCar, then the map
        /// is scanned again. An unknown id gives a null key, which matches no stored key, so null
        /// is returned.
        /// </summary>
        public CarPropertyAssigner GetCar(int playerId)
        {
            Player key = GetPhotonCar(playerId);

            foreach (KeyValuePair<Player, CarPropertyAssigner> playerCar in listPlayerCars)
            {
                if (playerCar.Key == key)
                {
                    return playerCar.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Player key from the car map, not a car. Players without a car entry give
        /// null.
        /// </summary>
        public Player GetPhotonCar(int actoId)
        {
            foreach (KeyValuePair<Player, CarPropertyAssigner> playerCar in listPlayerCars)
            {
                if (playerCar.Key.ActorNumber == actoId)
                {
                    return playerCar.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetPhotonCar but over the character map.
        /// </summary>
        public Player GetPhotonPlayer(int actoId)
        {
            foreach (var player in listPlayerCharacters)
            {
                if (player.Key.ActorNumber == actoId)
                {
                    return player.Key;
                }
            }
            return null;
        }

        public PlayerControlNetwork GetNetworkCharacter(Player player)
        {
            foreach (KeyValuePair<Player, PlayerControlNetwork> playerCharacter in listPlayerCharacters)
            {
                if (playerCharacter.Key == player)
                {
                    return playerCharacter.Value;
                }
            }
            return null;
        }


        #endregion

        //===================================================================================
        // Spawners
        //===================================================================================
        private void SpawnCar()
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length - 1. spawnPoints must hold at least one entry.
            Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            // Initialize has to run before linkedCar is read below.
            NetworkCarController playerCarController = PhotonNetwork.Instantiate("NetworkCarController", spawnPoint.position, spawnPoint.rotation, 0).GetComponent<NetworkCarController>();

            playerCarController.Initialize();
            playerCar = playerCarController.linkedCar.GetComponent<CarPropertyAssigner>();

            VehicleInputManager.Instance.InitVehicle(playerCar.GetComponent<VPVehicleController>());
            // Parents the car under its spawn point after input has been bound to its
            // VPVehicleController.
            playerCar.transform.SetParent(spawnPoint);

            carCamera.target = (playerCar.transform);
            // Turning the camera object off and on again runs its OnDisable and OnEnable after the
            // new target is set.
            carCamera.gameObject.SetActive(false);
            carCamera.gameObject.SetActive(true);
            InGameUIManager.Instance.carController = (playerCar.GetComponent<VehicleControllerHelper>());
            GameManager.Instance.currentSpawnCar = playerCar;
            GameManager.Instance.playerCar = playerCar;
            // The car is initialized only after the UI and GameManager already reference it.
            playerCar.Initialize();
            if (miniMap)
            {
                miniMap.SetTarget(playerCar.gameObject);

            }

            // The camera switcher takes the target setup from the same car that the follow camera
            // and minimap track.
            CameraSwitcher.Instance.carCameraController.SetTargetConfig(playerCar.GetComponent<CameraTargetSetup>());
            burnoutManager = playerCar.GetComponent<VPBurnoutManager>();
            // Two analytics events are logged per spawn: the car's name, then "Multiplayer".
            AnalyticsManager.Instance.LogEvent(playerCar.carName);
            AnalyticsManager.Instance.LogEvent("Multiplayer");

        }
        private void SpawnPlayer()
        {
            Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            // The spawned character's GameObject becomes the on-foot camera's character.
            networkCharacter = PhotonNetwork.Instantiate("John_Opsive_Network", spawnPoint.position, spawnPoint.rotation, 0).GetComponent<PlayerControlNetwork>();

            CameraSwitcher.Instance.playerCameraController.Character = networkCharacter.gameObject;
            
        }
        //===================================================================================
        // Callbacks
        //===================================================================================

        private void PlayerControl_togglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, NetworkCharacter player)
        {
            // Only this overload updates the UI's car controller, and only when a car took part.
            // The minimap still follows the local playerCar when driving, even if contactCar is a
            // different car.
            if (contactCar != null)
            {
                InGameUIManager.Instance.carController = (contactCar.GetComponent<VehicleControllerHelper>());
            }

            if (miniMap != null)
            {
                if (control == PlayerControlType.Driving)
                {
                    miniMap.SetTarget(playerCar.gameObject);

                }
                else
                {
                    miniMap.SetTarget(networkCharacter.gameObject);
                }
            }
        }
        /// <summary>
        /// Same minimap switching as the three-argument overload, with no UI change.
        /// </summary>
        private void PlayerControl_togglePlayerControl(PlayerControlType control)
        {
            if (miniMap != null)
            {
                if (control == PlayerControlType.Driving)
                {
                    miniMap.SetTarget(playerCar.gameObject);

                }
                else
                {
                    miniMap.SetTarget(networkCharacter.gameObject);
                }
            }
        }


        private void RegisterCallBacks()
        {


            // Both events bind to the same method name; the compiler picks the overload that
            // matches each event's delegate type.
            PlayerControlNetwork.togglePlayerControl += PlayerControl_togglePlayerControl;
            NetworkCharacter.togglePlayerControl += PlayerControl_togglePlayerControl;
            NetworkListener.onPlayerDisconnectedFromRoom += NetworkListener_onPlayerDisconnectedFromRoom;
            NetworkListener.onDisconnectedFromNetwork += NetworkListener_onDisconnectedFromNetwork;
        }

        private void DeRegisterCallBacks()
        {

            PlayerControlNetwork.togglePlayerControl -= PlayerControl_togglePlayerControl;
            NetworkCharacter.togglePlayerControl -= PlayerControl_togglePlayerControl;
            NetworkListener.onPlayerDisconnectedFromRoom -= NetworkListener_onPlayerDisconnectedFromRoom;
            NetworkListener.onDisconnectedFromNetwork -= NetworkListener_onDisconnectedFromNetwork;

        }
        /// <summary>
        /// Finds a player by actor number in the car map, the same search GetPhotonCar does.
        /// </summary>
        private Player GetPlayerKeyFromListPlayerCar(int id)
        {
            foreach (KeyValuePair<Player, CarPropertyAssigner> playerCar in listPlayerCars)
            {
                if (playerCar.Key.ActorNumber == id)
                {
                    return playerCar.Key;
                }
            }
            return null;
        }
        private Player GetPlayerKeyFromListPlayerChar(int id)
        {
            foreach (KeyValuePair<Player, PlayerControlNetwork> playerChar in listPlayerCharacters)
            {
                if (playerChar.Key.ActorNumber == id)
                {
                    return playerChar.Key;
                }
            }
            return null;
        }



        IEnumerator WaitAndHideLoadingView()
        {
            // The loading view is hidden two seconds after Start, whether or not spawning has
            // finished.
            yield return new WaitForSeconds(2f);
            AdditiveUIManager.instance.loadingView.HideView();
        }

        private void NetworkListener_onPlayerDisconnectedFromRoom(NetworkPlayer player)
        {
            // player.Id is parsed as a Photon actor number; int.Parse throws on text that is not a
            // number. The character is notified before its entry is removed.
            Player key = GetPlayerKeyFromListPlayerChar(int.Parse(player.Id));
            if (key != null && listPlayerCharacters.ContainsKey(key))
            {
                listPlayerCharacters[key].OnDisconnectedFromNetwork();
                listPlayerCharacters.Remove(key);
            }
            // The car entry is looked up on its own because a player may be in only one of the two
            // maps. The car is removed with no call on it.
            key = GetPlayerKeyFromListPlayerCar(int.Parse(player.Id));
            if (key != null && listPlayerCars.ContainsKey(key))
            {

                listPlayerCars.Remove(key);
            }

        }
        private void NetworkListener_onDisconnectedFromNetwork()
        {
            InGameUIManager.Instance.gameplayView.SetLowConnectionSterngth();
            // Shows the localized disconnect message and passes OnOkClick as its callback.
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("DISCONNECT_FROM_NETWORK"), false, 1.5f, OnOkClick);


        }
        public void OnOkClick()
        {
            // Leaves the match through the pause view's jump back to the garage.
            InGameUIManager.Instance.pauseView.ONJumpToGarageFromMultiplayer();
        }

    }
}
