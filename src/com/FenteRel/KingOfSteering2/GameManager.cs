/*
 * Runs one play session. In local games Start spawns the selected car at a random spawn point with
 * the player character, wires cameras, input and UI to it, then records play counts and the
 * session start time. SetPoliceAI starts a police chase by creating a follow target per police
 * car, activating the cops and starting a polling coroutine. DisablePoliceChase ends it and pays a
 * coin bounty based on chase length. isPoliceChasing blocks a second chase and decides whether
 * ending one pays out, while static events pass police state and shop and restaurant lookups on to
 * subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2.CityBuilder;
using com.FenteRel.VehicleInput;
using FenteRel.Extentions.EVP5;
using FenteRel.VehicleCamera;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using VehiclePhysics;

namespace com.FenteRel.KingOfSteering2
{
    public partial class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null outside the scene's lifetime.
        /// </summary>
        public static GameManager Instance;

        /// <summary>
        /// Local games read the car from the local player and other game types from the multiplayer
        /// network character, so in local mode it is valid only after SpawnCar has called
        /// player.SetAttachedCar.
        /// </summary>
        public CarPropertyAssigner AttachedCar { get { return DataManager.Instance.gameType == DataManager.GameTye.Local ? player.GetAttachedCar() : MultiplayerGameManager.Instance.networkCharacter.GetAttachedCar(); } }
        public List<AICharacterController> aiCops;
        /// <summary>
        /// Rebuilt by SetPoliceAI with one entry per aiCars element; each car's
        /// EVPAIController.carTargetIndex indexes into this list.
        /// </summary>
        public List<Transform> aiTargets;
        /// <summary>
        /// SetPolicePosition writes elements 0 and 1 directly, so this list must hold at least two
        /// cars for a chase to start.
        /// </summary>
        [SerializeField] private List<GameObject> aiCars;
        public GameObject checkPointPolice;

        public CameraController raccCamera;

        //gameplay
        public PlayerControl player;
        /// <summary>
        /// currentSpawnCar stays the car spawned at start, while playerCar follows whichever car
        /// the player switches into through togglePlayerControl.
        /// </summary>
        public CarPropertyAssigner currentSpawnCar;
        public CarPropertyAssigner playerCar;
        public Transform[] spawnPoints;
        public Streamer terrainStreamer;
        public LayerMask policeMask;
        public LayerMask roadMask;

        public List<Color> trafficCarColors;

        //play mode
        public bool isPoliceChasing = false;
        public bool wheeleEnable = false;

        public Color trafficWindShieldColor;
        public Color playerWindShieldColor;

        public Texture environmentMap;

        public static readonly bool usePopcornFxParticles = true;

        public float carSpeedLimit = 100f;
        public bool isGameRunning = true;

        public float gamePlayStartTime;
        internal float gamePlayTime;
        /// <summary>
        /// Set when a chase starts and read by CalculateBounty to measure how long it lasted.
        /// </summary>
        private float policeChaseStartTime;
        /// <summary>
        /// Coins paid per second of chase, before the 400 cap.
        /// </summary>
        internal float bountyValueMultiplier = 10;
        /// <summary>
        /// Running total of the bounties paid this session.
        /// </summary>
        internal int earnBounty;

        /// <summary>
        /// Whole seconds of Time.time at session start, truncated in SetPlayerData.
        /// </summary>
        private long gameStartTime;

        private ChairConfig m_targetChair;

        private ChairConfig SharedProperty_TargetChair
        {
            get { return m_targetChair; }
            set { m_targetChair = value; }
        }

        #region DELEGATES & EVENTS

        public delegate void OnPoliceStartedChasing();

        public static event OnPoliceStartedChasing onPoliceStartedChasing;

        /// <summary>
        /// Subscribers run before the start time and flag are set, so handlers still see
        /// isPoliceChasing as false.
        /// </summary>
        private void RaiseOnPoliceStartedChasing()
        {
            if (onPoliceStartedChasing != null)
                onPoliceStartedChasing();
            policeChaseStartTime = Time.time;
            isPoliceChasing = true;
        }

        public delegate void OnPoliceInvaded();

        public static event OnPoliceInvaded onPoliceInvaded;

        /// <summary>
        /// Subscribers run before CalculateBounty, which measures from policeChaseStartTime set by
        /// the matching start event.
        /// </summary>
        private void RaiseOnPoliceInvaded()
        {
            if (onPoliceInvaded != null)
                onPoliceInvaded();
            CalculateBounty();
            isPoliceChasing = false;
        }
        
        #endregion

        #region USEFULL DELEGATE EVENTS

        public delegate void GetShopWithId(int id, Action<ShopDetails> callBack);

        public static event GetShopWithId getShopWithId;

        /// <summary>
        /// With no subscriber the callback is never invoked, so the caller gets no reply at all,
        /// not even a null result.
        /// </summary>
        public static void RaiseOnGetShopWithId(int id, Action<ShopDetails> callBack)
        {
            if (getShopWithId != null)
                getShopWithId(id, callBack);
        }

        public delegate void GetRestaurantWithId(int id, Action<RestaurantDetails> callBack);

        public static event GetRestaurantWithId getRestaurantWithId;

        public static void RaiseOnGetRestaurantWithId(int id, Action<RestaurantDetails> callBack)
        {
            if (getRestaurantWithId != null)
                getRestaurantWithId(id, callBack);
        }

        #endregion

        #region METHODS

        /// <summary>
        /// The banner is requested only when an AdManager already exists when this Awake runs.
        /// </summary>
        void Awake()
        {
            Instance = this;
            if (AdManager.Instance != null)
            {
                AdManager.Instance.ShowGoogleBannerAd();
            }
        }

        /// <summary>
        /// The ad and survey counters, music volume, weather analytics and SetPlayerData run for
        /// every game type; spawning, the play timer and the car and single-player analytics events
        /// run in local games only.
        /// </summary>
        void Start()
        {
            SetAdAndSurveyCounterForSelectedCar();
            InGameUIManager.Instance.pauseView.musicAudio.volume = PlayerManager.instance.playerData.MusicVol;
            
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                if(SceneController.Instance.selectedSceneLevel == GameLevelScene.Cannel)
                    LoadPropsSceneAdditive();
                
                SpawnCar();
                gamePlayStartTime = Time.time;

                // The streamer follows the player character, which exists only after SpawnCar has
                // created it.
                if (terrainStreamer)
                {
                    terrainStreamer.player = player.transform;
                }

                AnalyticsManager.Instance.LogEvent(currentSpawnCar.carName);
                AnalyticsManager.Instance.LogEvent("SinglePlayer");
            }
            
            AnalyticsManager.Instance.LogEvent("Environment-"+DataManager.Instance.SelectedWeather.ToString());
            SetPlayerData();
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
            // Reports whole seconds since SetPlayerData: a stored gameStartTime of 12 (from 12.7)
            // and destruction at 300.4 report 288.
            PlayerManager.instance.UpdateGamePlayedDuration((ulong)(Time.time - gameStartTime));
            AdManager.Instance.CloseGoogleBannerAd();
            if (raccCamera != null)
            {
                Destroy(raccCamera.gameObject);
            }

            Instance = null;
        }

        public void ResetPlayerWhileFreeRoam()
        {
            DisablePoliceChase();
            player.ResetPlayer();
        }

        /// <summary>
        /// Stops the chase poller by name so it no longer checks while the panel is shown; choosing
        /// resume runs RepaireCarHealthAndResume, which ends the chase.
        /// </summary>
        public void OnCarHealthEmpty()
        {
            StopCoroutine("PoliceChaseController");
            InGameUIManager.Instance.gameOverPanel.ShowPanel(I2.Loc.LocalizationManager.GetTermTranslation("WASTED"),
                RepaireCarHealthAndResume, false);
        }

        public void BackToGarage()
        {
            // Time scale is forced to 1 before leaving, whatever the current pause state.
            Time.timeScale = 1;
            CameraSwitcher.Instance.playerCameraController.enabled = false;
            CameraSwitcher.Instance.carCameraController.enabled = false;
            
            AdditiveUIManager.instance.loadingView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOADING"));
            UnLoadPropsSceneAdditive();
            terrainStreamer.UnloadAllScenes();
            // The loader shown above is hidden only from the garage load's completion callback.
            SceneController.Instance.LoadGarage(0.5f, () =>
            {
                AdditiveUIManager.instance.loadingView.HideView(1);
            });
        }

        public void SetPoliceAI(Transform targetCar, Transform checkPoint)
        {
            // Blocks a second setup during a chase; the flag becomes true only at the end, through
            // RaiseOnPoliceStartedChasing.
            if (!isPoliceChasing)
            {
                // Targets from an earlier chase are destroyed before the list is replaced.
                DestroyOldTargets();
                aiTargets = new List<Transform>();
                int targetIndexer = 0;
                foreach (var aiCar in aiCars)
                {
                    //setup target for cops
                    GameObject target = new GameObject("AICarTarget");
                    // As a child at zero local position, each target starts at the player and
                    // moves with the player.
                    target.transform.parent = player.transform;
                    target.transform.localPosition = Vector3.zero;
                    aiTargets.Add(target.transform);
                    TargetReset targetReset = target.AddComponent<TargetReset>();

                    // The index matches the target's slot in aiTargets because both advance
                    // together once per car.
                    aiCar.GetComponent<EVPAIController>().carTargetIndex = targetIndexer;
                    targetIndexer++;
                    //add target things
                    targetReset.SetTargets(aiCar.transform, player.transform);
                }

                EnableTheCops();
                // Cop state is applied one second later, after EnableTheCops has activated the
                // cops.
                StartCoroutine(WaitAndExecuteEvents(1, SetCopsState));
                SetPolicePosition(checkPoint);
                ActivePolice(true);
                RaiseOnPoliceStartedChasing();
            }
        }

        #endregion


        public void SetPolicePosition(Transform checkPoint)
        {
            // With Vector3.left being (-1,0,0), car 0 lands at the checkpoint plus (-6,-4,0) and
            // car 1 at the checkpoint plus (6,-4,0), one on each side and four units lower.
            aiCars[0].transform.position = checkPoint.position + Vector3.left * 6f - Vector3.up * 4;
            aiCars[1].transform.position = checkPoint.position - Vector3.left * 6f - Vector3.up * 4;
        }

        public void DestroyOldTargets()
        {
            foreach (var aiTarget in aiTargets)
            {
                // Destroy takes effect at the end of the frame; the list is not cleared here but
                // replaced by SetPoliceAI.
                Destroy(aiTarget.gameObject);
            }
        }

        public void ActivePolice(bool active)
        {
            foreach (var aiCar in aiCars)
            {
                aiCar.SetActive(active);
            }
        }

        public void GameOver()
        {
            // A running chase is ended and its bounty paid before the game-over panel appears, and
            // this panel gets no resume action.
            DisablePoliceChase();
            InGameUIManager.Instance.gameOverPanel.ShowPanel(I2.Loc.LocalizationManager.GetTermTranslation("GAME_OVER"), null, true);
            Time.timeScale = 1;
        }

        public void EnableWheele()
        {
        }

        public void DisableWheele()
        {
        }

        #region PRIVATE METHODS

        void SetPlayerData()
        {
            PlayerManager.instance.UpdateLevelAndWeatherData();
            DataManager.Instance.CarConfig.PlayCount++;
            gameStartTime = (long)Time.time;
        }

        void SetAdAndSurveyCounterForSelectedCar()
        {
            // Each play of an ad or survey car counts toward its adCountToPlay / useCountOfSurveyUnlockedCar.
            int carId = DataManager.Instance.CarConfig.SelectedCarId;
            if (DataManager.Instance.CanUseUnlockedByWatchAdCar(carId))
                DataManager.Instance.AddPlayCountForWatchAdOfCar(carId);
            if (DataManager.Instance.CanUseUnlockedBySurveyCar(carId))
                DataManager.Instance.AddPlayCountForSurveyOfCar(carId);
        }

        void RepaireCarHealthAndResume()
        {
            // Health is restored on playerCar, the car the player is currently in, which may
            // differ from the spawned car.
            playerCar.playerCarHealth = 100;
            Time.timeScale = 1;
            DisablePoliceChase();
        }

        void LoadPropsSceneAdditive()
        {
            SceneController.Instance.LoadSyncSceneAdditive("PropsSetupOnRoad", 0f, null);
        }

        void UnLoadPropsSceneAdditive()
        {
            SceneController.Instance.UnLoadSyncSceneAdditive("PropsSetupOnRoad", 0f, null);
        }

        /// <summary>
        /// Pays 10 coins per second of chase by default, capped at 400: a 25 second chase pays 250,
        /// a 50 second chase pays 400 instead of 500.
        /// </summary>
        void CalculateBounty()
        {
            int bounty = (int)((Time.time - policeChaseStartTime) * bountyValueMultiplier);
            if (bounty > 400)
                bounty = 400;
            
            InGameUIManager.Instance.gameplayView.ShowBountyGains(bounty, true);
            DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, bounty, (isSuccess, updatedAmount) =>
            {
               
            }, true);
            earnBounty += bounty;
        }

        /// <summary>
        /// Starting the poller by string name is what lets StopCoroutine("PoliceChaseController")
        /// stop it elsewhere; the string overload does not stop coroutines started from an
        /// IEnumerator.
        /// </summary>
        void EnableTheCops()
        {
            for (int i = 0; i < aiCops.Count; i++)
            {
                aiCops[i].gameObject.SetActive(true);
            }

            StartCoroutine("PoliceChaseController");
        }
        /// <summary>
        /// Acts only when the player's control type is FreeRoam at the moment it runs; otherwise
        /// the cops are left as EnableTheCops set them.
        /// </summary>
        void SetCopsState()
        {
            for (int i = 0; i < aiCops.Count; i++)
            {
                if (player.GetPlayerControllType() == PlayerControlType.FreeRoam)
                {
                    aiCops[i].PlayerControl_togglePlayerControl(PlayerControlType.FreeRoam,
                        player.GetAttachedCar(), player);
                    aiCops[i].transform.position = aiCops[i].playerAnimationControl.attachedCar.seatHipPositioner.position;
                }
            }
        }

        void SpawnCar()
        {
            // The integer Random.Range excludes its upper bound, so every index from 0 to Length -
            // 1 can be chosen.
            Transform spawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
            GameObject spawnCarGo = DataManager.Instance.carListContainer.GetCarByCarIndexInContainer(DataManager.Instance.CarConfig.SelectedCarId);
            currentSpawnCar = (Instantiate(spawnCarGo, spawnPoint.position, spawnPoint.rotation))
                .GetComponent<CarPropertyAssigner>();
            // The car body stays kinematic for one second and is then released by
            // WaitAndDisableCarBodyKinamatic, started by name.
            currentSpawnCar.GetComponent<Rigidbody>().isKinematic = true;
            
            StartCoroutine("WaitAndDisableCarBodyKinamatic");
            
            // A fresh player instance is made from the Resources prefab on each spawn.
            GameObject playerGo = Resources.Load<GameObject>("John-Opsive");
            
            player = Instantiate(playerGo).GetComponent<PlayerControl>();
            raccCamera.target = currentSpawnCar.transform;
            raccCamera.gameObject.SetActive(false);
            // Toggling the camera object after assigning its target reruns its OnDisable and
            // OnEnable with the new target.
            raccCamera.gameObject.SetActive(true);
            playerCar = currentSpawnCar;
            currentSpawnCar.Initialize();
            InGameUIManager.Instance.carController = playerCar.GetComponent<VehicleControllerHelper>();
            VehicleInputManager.Instance.InitVehicle(playerCar.GetComponent<VPVehicleController>());
            player.SetAttachedCar(currentSpawnCar);
            player.gameObject.SetActive(true);
            // AttachedCar reads player.GetAttachedCar in local games, so this line must stay after
            // SetAttachedCar.
            TimeTravelController.instance.carAnimControl = AttachedCar.GetComponentInChildren<AnimationControl>();

            CameraSwitcher.Instance.carCameraController.SetTargetConfig(playerCar.GetComponent<CameraTargetSetup>());
            CameraSwitcher.Instance.playerCameraController.Character = player.gameObject;
        }

        IEnumerator WaitAndDisableCarBodyKinamatic()
        {
            yield return new WaitForSeconds(1);
            currentSpawnCar.GetComponent<Rigidbody>().isKinematic = false;
        }

        /// <summary>
        /// Only the car argument is used, so playerCar and the UI car controller follow every car
        /// switch.
        /// </summary>
        private void PlayerControl_togglePlayerControl(PlayerControlType control,
            CarPropertyAssigner contactCar, PlayerControl player)
        {
            playerCar = contactCar;
            InGameUIManager.Instance.carController = playerCar.GetComponent<VehicleControllerHelper>();
        }

        #endregion

        #region CALLBACK REGION

        /// <summary>
        /// Subscribed in OnEnable and removed in OnDisable, so a disabled manager receives neither
        /// static event.
        /// </summary>
        void RegisterCallBacks()
        {
            PlayerControl.togglePlayerControl += PlayerControl_togglePlayerControl;
            PlayerControl.playerGetBusted += PlayerControl_playerGetBusted;
        }

        void DeRegisterCallBacks()
        {
            PlayerControl.togglePlayerControl -= PlayerControl_togglePlayerControl;
            PlayerControl.playerGetBusted -= PlayerControl_playerGetBusted;
        }

        #endregion

        #region POLICE CHASE

        /// <summary>
        /// Checks every cop without stopping early; an empty aiCops list gives false, so the poller
        /// keeps waiting.
        /// </summary>
        bool IsPursuitInvaded()
        {
            bool isInvaded = false;
            for (int i = 0; i < aiCops.Count; i++)
            {
                if (aiCops[i].GetInvadeState())
                    isInvaded = true;
            }

            return isInvaded;
        }

        void DisablePoliceChase()
        {
            // Cars and cops are switched off whether or not a chase is running, so this also works
            // as a plain reset.
            for (int i = 0; i < aiCars.Count; i++)
            {
                aiCars[i].SetActive(false);
            }

            for (int i = 0; i < aiCops.Count; i++)
            {
                aiCops[i].DisableChasing();
            }

            // Capturing and clearing the flag first means a second call finds it false and pays
            // nothing more.
            bool wasChasing = isPoliceChasing;
            isPoliceChasing = false;
            // Any disable of an active chase, including a reset or game over, ends it and pays the bounty.
            if (wasChasing)
                RaiseOnPoliceInvaded();
        }

        IEnumerator WaitAndExecuteEvents(float seconds, Action eventMethods)
        {
            yield return new WaitForSeconds(seconds);
            eventMethods();
        }

        /// <summary>
        /// Polls every half second until any cop reports the invade state, then ends the chase and
        /// pays its bounty.
        /// </summary>
        IEnumerator PoliceChaseController()
        {
            while (!IsPursuitInvaded())
            {
                yield return new WaitForSeconds(0.5f);
            }

            DisablePoliceChase();
        }

        private void PlayerControl_playerGetBusted()
        {
            // Choosing resume runs ResetPlayerWhileFreeRoam, which ends the chase, paying its
            // bounty if still flagged, and resets the player.
            StopCoroutine("PoliceChaseController");
            InGameUIManager.Instance.gameOverPanel.ShowPanel(I2.Loc.LocalizationManager.GetTermTranslation("BUSTED"),
                ResetPlayerWhileFreeRoam, false);
        }

        #endregion
    }
}
