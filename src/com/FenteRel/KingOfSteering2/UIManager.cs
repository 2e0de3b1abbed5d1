/*
 * Runs the garage menu. It keeps one showcased car instance under carSpawnerParent, picked by
 * DataManager.Instance.CarConfig.SelectedCarId, and swaps it when the player steps through, picks
 * or unlocks a car. Every selection path first writes SelectedCarId and then calls LoadCarAt.
 * LoadCarAt replaces the instance, stamps carLoadTime for the next/previous debounce and raises
 * the static onCarChanged event. The static Instance is set in Awake and cleared in OnDestroy.
 * While enabled, the class also listens for private chat messages and sends each message type to a
 * popup, a friend-list refresh or a user-data refresh.
 */
using System;
using UnityEngine;
using TorveVel.Templates.CarConfigurations;
using TorveVel.Templates.CarConfigurations.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using Newtonsoft.Json;
using FenteRel.PaintSystem;
using com.FenteRel.Network;
using UnityEngine.Assertions;

namespace com.FenteRel.KingOfSteering2
{
    public partial class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Signature for onCarChanged listeners. It takes no arguments, so listeners read the new
        /// car through UIManager.Instance.SelectedCar.
        /// </summary>
        public delegate void OnCarChanged();

        /// <summary>
        /// Assigned in Awake and set back to null in OnDestroy. Code running before Awake or after
        /// destruction sees null.
        /// </summary>
        public static UIManager Instance;

        /// <summary>
        /// Read-only view of the car instance LoadCarAt spawned last. It is null until the first
        /// load in Start.
        /// </summary>
        public CarPropertyAssigner SelectedCar
        {
            get { return _selectedCar; }
        }

        // UI Views

        public FriendChatView friendChatChatView;
        public FriendView friendView;

        public StatisticsView leaderboardView;

        public PlayerProfileView playerProfileView;
        public CarSelectionView carSelectionView;

        //Player Profile
        public CarCollectionView CarCollectionView;

        public GlobalChatView globalChatView;

        public GameModeView gameModeView;

        public PlayWithFriendView playWithFriendView;
        public CreateJoinGameView createJoinGameView;
        public GameListView gameListView;
        public GameStatView gameStatView;
        public GameNameView gameNameView;
        public GameObject networkLoginView;
        public Color selectedColor;
        public Color normalColor;

        public global::FenteRel.KingOfSteering2.EnvironmentSelectionView environmentSelectionView;
        public global::FenteRel.KingOfSteering2.DriftModeSelectionView driftModeSelectionView;
        //Garage Scene Changes
        public string garageSceneName;
        //UI Additive Scene
        public string uiAdditiveSceneName;
        //GamePlay Scene
        public string gameplaySceneName;

        public Transform carSpawnerParent;
        public ParticleSystem carSpawnParticles;

        public Camera uiCamera;

        public Camera showCaseCamera;

        public ShowcaseCamera carShowcaseCamera;

        public ShowcaseCameraClamped playerSelectorCamera;


        // Paint System Fields
        [Header("Paint System Views")]
        public CarDecalsView carDecalsView;

        public Texture garageExr;

        /// <summary>
        /// Seconds that unlockedCarParticles stay active after LoadCarByCarName, passed to Invoke.
        /// </summary>
        public float unlockCarParticleTime;
        [SerializeField] private GameObject unlockedCarParticles;

        // A pivot for animations
        public PanelCarModification carModificationView;

        // All panels
        public MainView mainView;
        public PanelColorPicker colorPickerView;
        public PanelWheelConfig wheelConfigPanel;
        public PanelNumberplate numberPlatePanel;
        public PanelCharacterConfig characterConfigPanel;

        private CarPropertyAssigner _selectedCar;
        /// <summary>
        /// Time.time of the last LoadCarAt. LoadNextCar and LoadPrevCar ignore calls made within
        /// 0.7 seconds of it.
        /// </summary>
        private float carLoadTime;
        /// <summary>
        /// Static, so subscribers stay attached across UIManager instances. It is raised only after
        /// _selectedCar holds the new, initialized car.
        /// </summary>
        public static event OnCarChanged onCarChanged;

        /// <summary>
        /// The event field is null when nothing has subscribed, so the null check avoids a
        /// NullReferenceException.
        /// </summary>
        private void RaiseOnCarChanged()
        {
            if (onCarChanged != null)
            {
                onCarChanged();
            }
        }


        /// <summary>
        /// Runs before Start, so the paint manager gets showCaseCamera as its scene camera before
        /// the first car is spawned.
        /// </summary>
        void Awake()
        {
            Instance = this;
            global::FenteRel.CarPaintManager.Instance.sceneCamera = showCaseCamera;
        }

        // Start is called before the first frame update
        void Start()
        {
            // Loads the car at the stored SelectedCarId before the garage scene, named by
            // SceneController, is made the active scene.
            Initialize();
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneController.Instance.carGarageScene));
        }


        private void OnEnable()
        {

            // Subscribing here and unsubscribing in OnDisable keeps the static chat event from
            // calling into a disabled or destroyed manager.
            TextChatManager.onPrivateChatReceived += TextChatManagerOnOnPrivateChatReceived;
        }

        private void OnDisable()
        {
            TextChatManager.onPrivateChatReceived -= TextChatManagerOnOnPrivateChatReceived;
        }

        private void OnDestroy()
        {
            Instance = null;
        }


        /// <summary>
        /// Routes each private message by its type. Text, like, gift and friend-request messages
        /// show the chat popup with the sender id and friend name. Likes and gifts also refresh the
        /// user data, and friend-request changes reload the friend list; both are given callbacks
        /// that do nothing. Any type not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private void TextChatManagerOnOnPrivateChatReceived(string sender, PrivateChatData message, string channelname)
        {
            switch (message.type)
            {
                case MessageType.StringMessage:
                    AdditiveUIManager.instance.friendChatPopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), message.message);
                    break;
                case MessageType.SendLike:
                    AdditiveUIManager.instance.friendChatPopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), message.message);
                    PlayfabManager.Instance.RefreshUserData((isSuccess => { }));

                    break;
                case MessageType.SendFreeGift:
                    AdditiveUIManager.instance.friendChatPopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), message.message);
                    PlayfabManager.Instance.RefreshUserData((isSuccess => { }));
                    break;
                case MessageType.AcceptFriendRequest:
                    AdditiveUIManager.instance.friendChatPopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), message.message);
                    PlayerManager.instance.UpdateFriendList((b => { }));
                    break;
                case MessageType.SendFriendRequest:
                    AdditiveUIManager.instance.friendChatPopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), message.message);
                    PlayerManager.instance.UpdateFriendList((b => { }));
                    break;
                case MessageType.RemoveFriend:
                    PlayerManager.instance.UpdateFriendList((b => { }));
                    break;
                case MessageType.EmojiMessage:
                    break;
                case MessageType.HighwayInvite:
                    // For invites, message.message holds JSON that is deserialized into
                    // PlayWithFriendData. The three invite cases differ only in the GameLevelScene
                    // passed to the challenge popup.
                    AdditiveUIManager.instance.friendChallengePopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), JsonConvert.DeserializeObject<PlayWithFriendData>(message.message), GameLevelScene.Highway);
                    break;
                case MessageType.CityInvite:
                    AdditiveUIManager.instance.friendChallengePopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), JsonConvert.DeserializeObject<PlayWithFriendData>(message.message), GameLevelScene.City);
                    break;
                case MessageType.TafgerInvite:
                    AdditiveUIManager.instance.friendChallengePopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), JsonConvert.DeserializeObject<PlayWithFriendData>(message.message), GameLevelScene.Tafger);
                    break;
                case MessageType.DeclinePlayWithFriend:
                    // The sender declined, so the pending play-with-friend view is closed before
                    // the decline text is shown.
                    playWithFriendView.HideView();
                    AdditiveUIManager.instance.friendChatPopupView.ShowView(sender, PlayerManager.instance.GetFriendNameById(sender), GetPlayWithFriendDeclineString());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        private string GetPlayWithFriendDeclineString()
        {
            // Only the language code "en" gets the English text. Every other current language gets
            // the other literal.
            return LocalizationManager.CurrentLanguageCode.Equals("en") ? "NOT ABLE TO PLAY WITH YOU RIGHT NOW" : "لايريد اللعب معك بالوقت الحالي";
        }

        /// <summary>
        /// Moves forward through carList, wrapping from the last index to 0. With 5 cars, id 4
        /// becomes 0. Exclusive cars that are still locked are skipped by looping again. The 0.7 s
        /// check inside the loop uses the carLoadTime from before this call, so it does not stop
        /// the skipping. Example: with the last load at t=10.0, a click at 10.5 is ignored and a
        /// click at 10.8 goes through.
        /// </summary>
        public void LoadNextCar()
        {
            while (true)
            {
                if (Time.time - carLoadTime < 0.7f)
                {
                    return;
                }
                if (DataManager.Instance.CarConfig.SelectedCarId < DataManager.Instance.carListContainer.carList.Count - 1)
                {
                    DataManager.Instance.CarConfig.SelectedCarId++;
                }
                else
                {
                    DataManager.Instance.CarConfig.SelectedCarId = 0;
                }

                var carName = DataManager.Instance.carListContainer.carList[DataManager.Instance.CarConfig.SelectedCarId].carName;
                if (DataManager.Instance.CarConfig.Configs[carName].CarLevel == CarLevel.Exclusive && DataManager.Instance.CarConfig.Configs[carName].IsLocked)
                {
                    continue;
                }
                LoadCarAt();
                break;
            }
        }

        /// <summary>
        /// Mirrors LoadNextCar in reverse. Id 0 wraps to carList.Count - 1, and locked exclusive
        /// cars are skipped the same way.
        /// </summary>
        public void LoadPrevCar()
        {
            while (true)
            {
                if (Time.time - carLoadTime < 0.7f)
                {
                    return;
                }
                if (DataManager.Instance.CarConfig.SelectedCarId > 0)
                {
                    DataManager.Instance.CarConfig.SelectedCarId--;
                }
                else
                {
                    DataManager.Instance.CarConfig.SelectedCarId = DataManager.Instance.carListContainer.carList.Count - 1;
                }

                var carName = DataManager.Instance.carListContainer.carList[DataManager.Instance.CarConfig.SelectedCarId].carName;
                if (DataManager.Instance.CarConfig.Configs[carName].CarLevel == CarLevel.Exclusive && DataManager.Instance.CarConfig.Configs[carName].IsLocked)
                {
                    continue;
                }
                LoadCarAt();
                break;
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored. Unlike next/previous, this path has no debounce and no
        /// locked-exclusive check.
        /// </summary>
        public void LoadCarAtIndex(int carIndex)
        {
            if (DataManager.Instance.carListContainer.carList.Count <= carIndex || carIndex < 0)
                return;
            DataManager.Instance.CarConfig.SelectedCarId = carIndex;
            LoadCarAt();
        }


        /// <summary>
        /// Linear search by exact name; the first match wins. If no name matches, nothing is
        /// selected, loaded or shown.
        /// </summary>
        public void LoadCarByCarName(string carNameToLoad)
        {
            Debug.Log("Selected Car : " + carNameToLoad);
            for (var i = 0; i < DataManager.Instance.carListContainer.carList.Count; i++)
            {
                if (DataManager.Instance.carListContainer.carList[i].carName.Equals(carNameToLoad))
                {
                    Debug.Log("Selected Car Id : " + i);
                    DataManager.Instance.CarConfig.SelectedCarId = i;
                    unlockedCarParticles.SetActive(true);
                    LoadCarAt();
                    // Invoke looks up the method by its name string. nameof keeps the call in step
                    // with the method if it is renamed.
                    Invoke(nameof(DisableUnlockedCarParticles), unlockCarParticleTime);
                    break;
                }
            }
        }

        private void DisableUnlockedCarParticles()
        {
            unlockedCarParticles.SetActive(false);
        }

        public void LoadGameplay()
        {
            AdditiveUIManager.instance.loadingView.ShowView(LocalizationManager.GetTermTranslation("LOADING"));
            // The loading view is shown before the gameplay load starts. The callback hides it
            // with a 4-second argument.
            SceneController.Instance.LoadGamePlay(0.5f, () =>
            {
                AdditiveUIManager.instance.loadingView.HideView(4f);
            });
        }

        private void Initialize()
        {
            LoadCarAt();
        }

        /// <summary>
        /// Replaces the showcased car. Destroy removes the old instance. The Debug.LogError lines
        /// report the selected name and, if Configs has no entry for it, dump every key and value.
        /// Destroy is deferred by Unity, so the old car is gone only by the end of the frame.
        /// </summary>
        private void LoadCarAt()
        {
            if (SelectedCar != null)
                Destroy(SelectedCar.gameObject);

            var selectedCarName = DataManager.Instance.carListContainer.carList[DataManager.Instance.CarConfig.SelectedCarId].carName;
            Debug.LogError("Car Name : " + selectedCarName);
            Debug.LogError("In Config : " + DataManager.Instance.CarConfig.Configs.ContainsKey(selectedCarName));
            if (!DataManager.Instance.CarConfig.Configs.ContainsKey(selectedCarName))
            {
                foreach (var carConfig in DataManager.Instance.CarConfig.Configs)
                {
                    Debug.LogError("Car Config Key : " + carConfig.Key);
                    Debug.LogError("Car Config value : " + carConfig.Value);
                }
            }


            // Takes the Garage variant of the car at SelectedCarId.
            GameObject selectedCar = DataManager.Instance.carListContainer.GetCarByCarIndexInContainer(DataManager.Instance.CarConfig.SelectedCarId, CarType.Garage);
            // Stamped before instantiating, which opens the 0.7 s window the next/previous buttons
            // check.
            carLoadTime = Time.time;
            var instantiatedCar = Instantiate(selectedCar);
            // Parenting and then zeroing the local position and rotation places the car exactly on
            // the spawner pivot, whatever pose the prefab had.
            instantiatedCar.transform.SetParent(carSpawnerParent);
            instantiatedCar.transform.localPosition = Vector3.zero;
            instantiatedCar.transform.localRotation = Quaternion.identity;
            instantiatedCar.SetActive(true);
            _selectedCar = instantiatedCar.GetComponent<CarPropertyAssigner>();
            // Initialize runs before RaiseOnCarChanged, so listeners always see a set-up car.
            _selectedCar.Initialize();
            RaiseOnCarChanged();
            carSpawnParticles.Play();
            // Asks Unity to unload assets nothing references any more and forces a managed
            // collection, which lets memory held by replaced cars be reclaimed.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
