/*
 * Central in-game UI hub: the single scene instance, published through Instance, listens to static
 * game events and answers each one by showing or hiding the matching view with text from the I2
 * LocalizationManager. These events cover checkpoints, police chases, speed cameras, refueling,
 * shops, restaurants, waiters and player control switches. Subscriptions are added in OnEnable and
 * removed in OnDisable, so events are handled only while the component is enabled. Control changes
 * from both the local and the network player path end in ToggleGameplayUI. Fuel handling relies on
 * the FuelController cached by the carController setter.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class InGameUIManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; if several managers wake, the last Awake wins.
        /// </summary>
        public static InGameUIManager Instance;
        public PlayerMovementView playerMovementView;
        public DashboardView dashboardView;
        public PanelNewCarFound carFoundPanel;
        public PanelGameOver gameOverPanel;
        public InformationView informationView;
        public CarInfoPopupView carInfoPopupView;
        public GameplayView gameplayView;
        public PauseView pauseView;
        public InGamePopupView popUpView;
        public CaptureView captureView;
        public CityBuilder.ShopView shopView;
        public CityBuilder.RestaurantView restaurantView;
        public Camera uiViewCam;
        public CityBuilder.ShopConfig shopItemPacks;
        public CityBuilder.RestaurantConfig restaurantItemPacks;

        global::FenteRel.Extentions.EVP5.VehicleControllerHelper _carController;
        /// <summary>
        /// Assigning a car also caches its FuelController, which PayCashForRefillFuel later uses. A
        /// car without one leaves any earlier cached controller in place, and assigning null
        /// changes only this field.
        /// </summary>
        public global::FenteRel.Extentions.EVP5.VehicleControllerHelper carController
        {
            get => _carController;
            set { _carController = value;
                if (_carController != null && _carController.GetComponent<FuelController>() != null)
                {
                    fuelController = _carController.GetComponent<FuelController>();
                }
            }
        }

        

        internal FuelController fuelController;

        private void Awake()
        {
            Instance = this;
            // The string form of StartCoroutine finds the method by name, so renaming
            // WaitAndDisableUIPanels means updating this string.
            StartCoroutine("WaitAndDisableUIPanels");
        }

        void Start()
        {
            // The scene starts in the driving layout: dashboard shown, vehicle input on, on-foot
            // controls hidden, until a toggle event arrives.
            ToggleGameplayUI(PlayerControlType.Driving);
        }

        private void OnEnable()
        {
            // These are static events, so each handler added here needs its matching removal in
            // OnDisable, or a disabled or destroyed manager would keep being called.
            CheckPoint.onCheckingProcess += CheckPoint_onCheckingProcess;
            GameManager.onPoliceStartedChasing += GameManager_onPoliceStartedChasing;
            GameManager.onPoliceInvaded += GameManager_onPoliceInvaded;
            PlayerControl.togglePlayerControl += PlayerControl_togglePlayerControl;
            PlayerControlNetwork.togglePlayerControl += PlayerControlNetwork_togglePlayerControl;

            SpeedCamera.onSpeedLimitExedes += SpeedCamera_onSpeedLimitExedes;

            FuelController.onRefuelingStarted += FuelController_onRefuelingStarted;
            FuelController.onRefuelingEnd += FuelController_onRefuelingEnd;
            FuelController.onRunningOutOfFuel += FuelController_onRunningOutOfFuel;
            CityBuilder.ShopDetails.onShowShopItemList += ShopDetails_onShowShopItemList;
            CityBuilder.RestaurantDetails.onShowRestaurantItemList += RestaurantDetails_onShowRestaurantItemList;
            CityBuilder.WaiterInteractor.onWaiterShowMenu += WaiterInteractor_onWaiterShowMenu;
            
        }

        /// <summary>
        /// Opens the restaurant view without using chairConfig and without calling Initialize,
        /// unlike RestaurantDetails_onShowRestaurantItemList.
        /// </summary>
        private void WaiterInteractor_onWaiterShowMenu(ChairConfig chairConfig)
        {
            restaurantView.ShowView();
        }

        private void OnDisable()
        {
            CheckPoint.onCheckingProcess -= CheckPoint_onCheckingProcess;
            GameManager.onPoliceStartedChasing -= GameManager_onPoliceStartedChasing;
            GameManager.onPoliceInvaded -= GameManager_onPoliceInvaded;
            PlayerControl.togglePlayerControl -= PlayerControl_togglePlayerControl;
            PlayerControlNetwork.togglePlayerControl -= PlayerControlNetwork_togglePlayerControl;

            SpeedCamera.onSpeedLimitExedes -= SpeedCamera_onSpeedLimitExedes;
            FuelController.onRefuelingStarted -= FuelController_onRefuelingStarted;
            FuelController.onRefuelingEnd -= FuelController_onRefuelingEnd;
            FuelController.onRunningOutOfFuel -= FuelController_onRunningOutOfFuel;
            CityBuilder.ShopDetails.onShowShopItemList -= ShopDetails_onShowShopItemList;
            CityBuilder.RestaurantDetails.onShowRestaurantItemList -= RestaurantDetails_onShowRestaurantItemList;
            CityBuilder.WaiterInteractor.onWaiterShowMenu -= WaiterInteractor_onWaiterShowMenu;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Returns false while either the sit-down or the lie-on-ground toggle is on; only both off
        /// allows movement.
        /// </summary>
        public bool CanPlayerMove()
        {
          return !gameplayView.sitDownAnimationButton.isOn && !gameplayView.lieOnGroundAnimationButton.isOn;
        }

        public void ToggleBuildingPlacements(bool state)
        {
        }

        /// <summary>
        /// The speed is concatenated with default float formatting, e.g. 87.5 becomes "87.5kph",
        /// and then the popup plays its camera effect.
        /// </summary>
        void SpeedCamera_onSpeedLimitExedes(float speed)
        {
            carInfoPopupView.ShowView(GameManager.Instance.playerCar, LocalizationManager.GetTermTranslation("SPEED_CAMERA"),speed+"kph" , IconType.CameraIcon, 2.5f, true);
            carInfoPopupView.ApplyCameraEffect();
        }

        void Initialize()
        {
            ToggleGameplayUI(GameManager.Instance.player.GetPlayerControllType());
        }

        /// <summary>
        /// Driving shows the dashboard and enables vehicle input. Every other type hides the
        /// dashboard, disables vehicle input, and shows the on-foot view only for FreeRoam. For
        /// example, Driving to FreeRoam hides the dashboard, turns input off and shows
        /// playerMovementView.
        /// </summary>
        void ToggleGameplayUI(PlayerControlType controlType)
        {
          
            Debug.Log("Change Input To : " + controlType.ToString());
            if (controlType == PlayerControlType.Driving)
            {
                dashboardView.ShowView();
                FenteRel.VehicleInput.VehicleInputManager.Instance.EnableInput(true);
                playerMovementView.HideView();
            }
            else
            {
                dashboardView.HideView();
                FenteRel.VehicleInput.VehicleInputManager.Instance.EnableInput(false);
                if (controlType == PlayerControlType.FreeRoam)
                {
                    playerMovementView.ShowView();
                }
                else
                {
                    playerMovementView.HideView();
                }
            }
        }

        /// <summary>
        /// Used as the action of the out-of-fuel game over panel; it needs a car assigned through
        /// carController first so that fuelController is set.
        /// </summary>
        void PayCashForRefillFuel()
        {
            fuelController.RefillFullTank();
        }
        void GameOverDueToNoFuel()
        {
            GameManager.Instance.GameOver();
        }

        /// <summary>
        /// Keeping the popup active for 0.2 s lets its components run Awake, OnEnable and Start
        /// once before it is hidden.
        /// </summary>
        IEnumerator WaitAndDisableUIPanels()
        {
            carInfoPopupView.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            carInfoPopupView.gameObject.SetActive(false);
        }

        public void BackToGarage()
        {
            GameManager.Instance.BackToGarage();
        }

        /// <summary>
        /// isStart chooses between the "initiated" and "done" pairs of localized title and
        /// description terms.
        /// </summary>
        void CheckPoint_onCheckingProcess(bool isStart)
        {
            if (isStart)
                informationView.ShowView(LocalizationManager.GetTermTranslation("CHECKING_INITIATED"), LocalizationManager.GetTermTranslation("CHECKING_INITIATED_DESC"), 2.5f, true);
            else informationView.ShowView(LocalizationManager.GetTermTranslation("CHECKING_DONE"), LocalizationManager.GetTermTranslation("CHECKING_DONE_DESC"), 2.5f, true);
        }

        void GameManager_onPoliceStartedChasing()
        {
            informationView.ShowView(LocalizationManager.GetTermTranslation("WANTED"), LocalizationManager.GetTermTranslation("PURSUIT_STARTED"), 2.5f, true);
            // GameManager_onPoliceInvaded turns this indicator back off.
            gameplayView.TogglePoliceChaseIndicator(true);
        }

        void GameManager_onPoliceInvaded()
        {
            informationView.ShowView(LocalizationManager.GetTermTranslation("PURSUIT_INVADED"), LocalizationManager.GetTermTranslation("NO_MORE_WANTED"), 2.5f, true);
            gameplayView.TogglePoliceChaseIndicator(false);
        }

        void PlayerControlNetwork_togglePlayerControl(PlayerControlType control)
        {
            ToggleGameplayUI(control);
        }

        /// <summary>
        /// The contacted car and player are ignored, so the local path behaves the same as the
        /// network path.
        /// </summary>
        void PlayerControl_togglePlayerControl(PlayerControlType control, TorveVel.Templates.CarConfigurations.CarPropertyAssigner contactCar, PlayerControl player)
        {
            ToggleGameplayUI(control);
        }

        /// <summary>
        /// The fuel handlers ignore instanceId and target GameManager.Instance.playerCar, so an
        /// event from any FuelController shows the player's popup.
        /// </summary>
        void FuelController_onRefuelingEnd(int instanceId)
        {
            carInfoPopupView.ShowView(GameManager.Instance.playerCar, LocalizationManager.GetTermTranslation("COMPLETE"), LocalizationManager.GetTermTranslation("REFUILING_COMPLETE"), IconType.FuelIcon, 1f, true);
        }

        void FuelController_onRefuelingStarted(int instanceId)
        {
            carInfoPopupView.ShowView(GameManager.Instance.playerCar, LocalizationManager.GetTermTranslation("REFUELING"), LocalizationManager.GetTermTranslation("REFUELING_WAIT"), IconType.FuelIcon, 1.5f, false);
        }

        void FuelController_onRunningOutOfFuel(int instanceId)
        {
            gameOverPanel.ShowPanel(LocalizationManager.GetTermTranslation("OUT_OF_FUEL"), PayCashForRefillFuel , false);
        }

        /// <summary>
        /// The view is shown before Initialize receives the shop to list; the restaurant handler
        /// below uses the same order.
        /// </summary>
        void ShopDetails_onShowShopItemList(CityBuilder.ShopDetails containingShop)
        {
            shopView.ShowView();
            shopView.Initialize(containingShop);
        }
        
        void RestaurantDetails_onShowRestaurantItemList(CityBuilder.RestaurantDetails containingShop)
        {
            restaurantView.ShowView();
            restaurantView.Initialize(containingShop);
        }
    }


}
