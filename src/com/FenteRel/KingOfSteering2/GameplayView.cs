/*
 * Runs the in-game HUD: the enter/exit-car button, on-foot animation toggles, chair seating,
 * camera and time-scale controls, music, and a signal meter. It works with other systems through
 * static events and listens to NetworkCharacter.togglePlayerControl and restaurant purchases while
 * enabled. Each frame it checks whichever character exists, GameManager's player first and then
 * MultiplayerGameManager's networkCharacter, to set which buttons are interactable. A shared
 * timestamp, timeSinceLastToggle, throttles the car toggle, with different cooldowns for local and
 * network play. Multiplayer sessions read the Photon ping every five seconds to update the signal
 * icon.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using FenteRel.VehicleCamera;
using com.FenteRel.KingOfSteering2.CityBuilder;
using I2.Loc;
using com.FenteRel.VehicleInput;

namespace com.FenteRel.KingOfSteering2
{
    public partial class GameplayView : MonoBehaviour
    {

        public int rayDistance = 5;

        public delegate void OnToggleInventoryDelegate(bool state);
        /// <summary>
        /// The event is static, so listeners can subscribe without a reference to this view; the
        /// helper below invokes it only when something is subscribed.
        /// </summary>
        public static event GameplayView.OnToggleInventoryDelegate onToggleInventory;
        public static void RaiseOnToggleInventory(bool state)
        {
            if (onToggleInventory != null)
                onToggleInventory(state);
        }

        public delegate void OnPlayPlayerAnimation(PlayerAnimationTypes type);
        public static event GameplayView.OnPlayPlayerAnimation onPlayPlayerAnimation;
        public static void RaiseOnPlayPlayerAnimation(PlayerAnimationTypes type)
        {
            if (onPlayPlayerAnimation != null)
                onPlayPlayerAnimation(type);
        }

        public GameplayEarnCoinsView coinsAnimationView;
        public global::FenteRel.VehicleCamera.CameraController rccCam;
        public DriftCameraController driftCam;
        public ShowcaseCamera showCaseCam;
        public Image wifiSignalImage;
        public Toggle inventoryToggle;
        /// <summary>
        /// Both arrays are indexed by signal bucket, from 0 for strong to 2 for weak, in
        /// SetSignalStrength. If an array is shorter than the bucket, that property of the icon is
        /// left unchanged.
        /// </summary>
        public Color[] wifiSinalColors;
        public float[] wifiSinalValue;
        public Button toggleDrivingModeButton;
        public Button toggleHangoutModeButton;
        public Sprite drivingModeImage;
        public Sprite freeRoamModeImage;
        public Toggle sitDownAnimationButton;
        public Toggle lieOnGroundAnimationButton;
        public Button saluteAnimationButton;
        public Button drinkAnimationButton;
        public VehicleCameraMode captureCam;
        [SerializeField] private GameObject sitButton;
        [SerializeField] private GameObject standUpFromChairButton;
        [SerializeField] private GameObject policeChaseIndicator;
        public GameObject refillAmmoButton;
        /// <summary>
        /// Ranges from 0 to 1 as set by CheckNetworkSignal, and starts at full strength.
        /// </summary>
        float signalStrength = 1;

        /// <summary>
        /// Camera mode name saved when capture mode starts; an empty value means there is nothing
        /// to restore.
        /// </summary>
        private string currentEnabledCamera;
        /// <summary>
        /// Set by ActiveChairSitButton and not cleared by DeactiveChairSitButton, so it keeps the
        /// last chair the player came near.
        /// </summary>
        private ChairTrigger detectedChairTrigger;
        private bool isSoundMuted;
        #region CALLBACKS FUNCIONS
        private void Start()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                // Only multiplayer reads the ping. Local games never call SetSignalStrength, so
                // the icon keeps its scene values.
                StartCheckingNetworkSignal();
            }

            if (inventoryToggle != null)
            {
                Debug.Log("Selected Weapon : " + DataManager.Instance.selectedWeaponID);
                inventoryToggle.gameObject.SetActive(false);
                // The inventory toggle appears only for a police player with a selectedWeaponID
                // other than -1 in a multiplayer game.
                if (DataManager.Instance.IsPolice && DataManager.Instance.selectedWeaponID != -1 && DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                {
                    inventoryToggle.gameObject.SetActive(true);
                }
            }
        }

        private void Update()
        {
            // Interactability is recomputed every frame, and the E key checks the same flag, so
            // the keyboard and the button follow one rule.
            toggleDrivingModeButton.interactable = canInteractWithCar();
            if (toggleHangoutModeButton != null)
            {
                toggleHangoutModeButton.interactable = canSwitchHangoutMode();
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (toggleDrivingModeButton.interactable)
                {
                    // Local and network toggles have different cooldowns, so each is routed by
                    // game type.
                    if (DataManager.Instance.gameType == DataManager.GameTye.Local)
                    {
                        OnToggleDrivingMode();
                    }
                    else
                    {
                        OnToggleDrivingModeNetwork();
                    }
                }
            }
            
        }

        private void FixedUpdate()
        {
            // This runs at the physics rate, so the animation buttons' interactable state is
            // refreshed per fixed step rather than per frame.
            ToggleAnimationButtons();
        }

        private void OnEnable()
        {
            NetworkCharacter.togglePlayerControl += NetworkCharacter_togglePlayerControl;
            RestaurantView.onRestaurantPurchaseSuccess += RestaurantView_onRestaurantPurchaseSuccess;
        }

        private void RestaurantView_onRestaurantPurchaseSuccess(RestaurantItem item, bool success)
        {
            // The purchase result goes to the last detected chair; nothing is forwarded if no
            // chair has been detected.
            if (detectedChairTrigger != null)
                detectedChairTrigger.RestaurantView_onRestaurantPurchaseSuccess(item,success);
        }

        private void OnDisable()
        {
            NetworkCharacter.togglePlayerControl -= NetworkCharacter_togglePlayerControl;
            RestaurantView.onRestaurantPurchaseSuccess -= RestaurantView_onRestaurantPurchaseSuccess;
        }
        #endregion

        #region BUTTON CLICK

        public void OnCallWaiter()
        {
            // Needs ActiveChairSitButton to have run first, because detectedChairTrigger is used
            // directly here and in the sit and stand handlers.
            detectedChairTrigger.chairConfig.waiter.CallWaiter(detectedChairTrigger.chairConfig);
        }
        public void ActiveChairSitButton(ChairTrigger ct)
        {
            detectedChairTrigger = ct;
            sitButton.SetActive(true);
        }

        public void DeactiveChairSitButton()
        {
            sitButton.SetActive(false);
        }

        public void OnSitButton()
        {
            detectedChairTrigger.SitOnChair();
            DeactiveChairSitButton();
            standUpFromChairButton.SetActive(true);
        }

        public void OnStandUpFromChair()
        {
            // If StandUpFromChair returns false, the stand-up button stays visible so the player
            // can try again.
            if (detectedChairTrigger.StandUpFromChair())
            {
                standUpFromChairButton.SetActive(false);
            }
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }

        public void ShowBountyGains(int coins, bool isIncrease)
        {
            // The localized term and the number are joined with no separator, e.g. coins 250 gives
            // the term followed directly by "250". The popup uses the BOUNTY or PENALTY term
            // depending on isIncrease.
            coinsAnimationView.ShowView(LocalizationManager.GetTermTranslation("BOUNTY") + coins, isIncrease);
            if (isIncrease)
            {
                InGameUIManager.Instance.carInfoPopupView.ShowView(GameManager.Instance.playerCar, LocalizationManager.GetTermTranslation("BOUNTY"), "" + coins, IconType.CoinIcon, 1.5f);
            }
            else
            {
                InGameUIManager.Instance.carInfoPopupView.ShowView(GameManager.Instance.playerCar, LocalizationManager.GetTermTranslation("PENALTY"), "" + coins, IconType.CoinIcon, 1.5f);
            }
        }

        public void TogglePoliceChaseIndicator(bool state)
        {
            policeChaseIndicator.SetActive(state);
        }

        public void SwitchCamToCaptureMode()
        {
            // The current mode is saved before switching so SwitchCamToNormalMode can restore it.
            // A second call before restoring would save captureCam's own name instead.
            currentEnabledCamera = GameManager.Instance.raccCamera.CurrentCameraName;
            GameManager.Instance.raccCamera.EnableCameraMode(captureCam.name);
        }

        public void SwitchCamToNormalMode()
        {
            // The saved mode is restored once and then cleared, so a repeated call does nothing.
            if (!string.IsNullOrEmpty(currentEnabledCamera))
            {
                GameManager.Instance.raccCamera.EnableCameraMode(currentEnabledCamera);
                currentEnabledCamera = string.Empty;
            }
        }

        IEnumerator _SwitchCamToNormalMode()
        {
            float time = 0;
            float i = 1.25f;
            while (time < 1)
            {
                time += Time.unscaledDeltaTime * i;
                rccCam.transform.localPosition = Vector3.Lerp(rccCam.transform.localPosition, Vector3.zero, time);
                rccCam.transform.localEulerAngles = Vector3.Lerp(rccCam.transform.localEulerAngles, Vector3.zero, time);
                yield return 0;
            }
        }



        public void PlaySitDownAnimation(bool value)
        {
            if (value)
            {
                RaiseOnPlayPlayerAnimation(PlayerAnimationTypes.SitOnGround);
            }
            else
            {
                RaiseOnPlayPlayerAnimation(PlayerAnimationTypes.Idle);
            }
            // The two pose toggles exclude each other. Changing one clears the other without
            // firing its onValueChanged, so the other handler does not raise a second Idle.
            lieOnGroundAnimationButton.SetIsOnWithoutNotify(false);
        }

        public void PlayLieOnGroundAnimation(bool value)
        {
            if (value)
            {
                RaiseOnPlayPlayerAnimation(PlayerAnimationTypes.LieOnGround);
            }
            else
            {
                RaiseOnPlayPlayerAnimation(PlayerAnimationTypes.Idle);
            }
            sitDownAnimationButton.SetIsOnWithoutNotify(false);
        }

        public void PlaySaluteAnimation()
        {
            RaiseOnPlayPlayerAnimation(PlayerAnimationTypes.Salute);
        }

        public void PlayDrinkAnimation()
        {
            RaiseOnPlayPlayerAnimation(PlayerAnimationTypes.Drink);
        }
        
        public void OnShowEveryplayVideo()
        {
        }

        

        public void ToggleScreenRecording(bool state)
        {
            Debug.Log("Recording screen : " + state);
        }


        public void OpenBuildingPlacementsView()
        {
        }

        public void CheckNetworkSignal()
        {
            // InverseLerp maps a ping of 150 ms or less to 1 and 800 or more to 0. For example, a
            // ping of 475 gives 0.5.
            signalStrength = Mathf.InverseLerp(800, 150, PhotonNetwork.GetPing());
            SetSignalStrength();
        }

        public void StartCheckingNetworkSignal()
        {
            // Runs at once and then every 5 seconds. The method is named by string, so renaming
            // CheckNetworkSignal must also change this string and the one in
            // SetLowConnectionSterngth.
            InvokeRepeating("CheckNetworkSignal",0,5);
        }

        public void SetLowConnectionSterngth()
        {
            // Polling stops so later pings cannot overwrite the zero; only
            // StartCheckingNetworkSignal starts it again.
            CancelInvoke("CheckNetworkSignal");
            signalStrength = 0;
            SetSignalStrength();
        }
        float timeSinceLastToggle = 0;
        public void ChangeHangoutState()
        {
            if (timeSinceLastToggle + 3 < Time.time)
            {
                // The stamp is set 2 seconds in the past. At t=10 it becomes 8: the local toggle
                // (stamp+2) is allowed as soon as time passes 10, and the network toggle (stamp+4)
                // only after 12. If a toggle happened less than 3 seconds ago, nothing changes.
                timeSinceLastToggle = Time.time - 2;
            }
        }
        public void OnToggleDrivingMode()
        {
            // Local cooldown of 2 seconds on the shared timestamp.
            if (timeSinceLastToggle + 2 < Time.time)
            {
                timeSinceLastToggle = Time.time;
                PlayerMovementView.RaiseOnToggleDrivingMode();
            }
        }

        public void OnToggleInventory(bool equip)
        {
            RaiseOnToggleInventory(equip);
        }

        public void OnToggleDrivingModeNetwork()
        {
            // Network cooldown of 4 seconds. The stamp is also updated when the car is locked, so
            // a refused attempt starts the cooldown too.
            if (timeSinceLastToggle + 4 < Time.time)
            {
                if (MultiplayerGameManager.Instance != null && MultiplayerGameManager.Instance.networkCharacter != null)
                {
                    PlayerControlNetwork playerControlObj = MultiplayerGameManager.Instance.networkCharacter;
                    timeSinceLastToggle = Time.time;
                    if (playerControlObj.GetPlayerControllType() == PlayerControlType.FreeRoam)
                    {
                        AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR_IS_LOCKED"));
                    }
                    else
                    {
                        if (playerControlObj.GetPlayerControllType() == PlayerControlType.Car)
                        {
                            // The icon is chosen from the control type before the toggle is
                            // raised: Car shows drivingModeImage, and any other type shows
                            // freeRoamModeImage.
                            toggleDrivingModeButton.image.sprite = drivingModeImage;
                        }
                        else
                        {
                            toggleDrivingModeButton.image.sprite = freeRoamModeImage;
                        }
                        PlayerMovementView.RaiseOnToggleDrivingMode();
                    }
                }
                else
                {
                    // Without a network character the toggle is raised with no lock check and no
                    // icon change.
                    timeSinceLastToggle = Time.time;
                    PlayerMovementView.RaiseOnToggleDrivingMode();
                }
            }
        }

        private void NetworkCharacter_togglePlayerControl(PlayerControlType control, TorveVel.Templates.CarConfigurations.CarPropertyAssigner contactCar, 
            NetworkCharacter player)
        {
            // This mapping is the reverse of the one in OnToggleDrivingModeNetwork, because here
            // the control type is the one after the change.
            if (control != PlayerControlType.Car)
            {
                toggleDrivingModeButton.image.sprite = drivingModeImage;
            }
            else
            {
                toggleDrivingModeButton.image.sprite = freeRoamModeImage;
            }
        }

        public void OnCaptureScreenShot()
        {
            SwitchCamToCaptureMode();
            // The HUD hides itself while the capture view is open, and the capture camera stays
            // active until SwitchCamToNormalMode is called.
            gameObject.SetActive(false);
            InGameUIManager.Instance.captureView.gameObject.SetActive(true);
        }

        public void OnToggleTime(bool isOn)
        {
            // StopAllCoroutines cancels any time-scale tween still running (and any other
            // coroutine on this component). The new tween starts from the current timeScale, e.g.
            // from 0.6 to 1.
            StopAllCoroutines();
            if (isOn)
            {
                StartCoroutine(AnimateTimeScale(1.0f, Time.timeScale, 1));
            }
            else
            {
                StartCoroutine(AnimateTimeScale(1.0f, Time.timeScale, 0.25f));
            }
        }

        IEnumerator AnimateTimeScale(float time, float from, float to)
        {
            float i = 0.0f;
            // Unscaled delta time keeps the tween moving even as timeScale drops. With time=1, i
            // reaches 1 after about one real second. Mathf.Lerp clamps any overshoot, so timeScale
            // ends exactly at `to`.
            float rate = 1.0f / time;
            while (i < 1.0f)
            {
                i += Time.unscaledDeltaTime * rate;
                Time.timeScale = Mathf.Lerp(from, to, i);
                yield return 0;
            }
        }

        #endregion

        public void OnToggleMusic(bool isOn)
        {
            if (isOn)
            {
                GameMusic.Instance.StartMusic();
            }
            else
            {
                GameMusic.Instance.StopMusic();
            }
            // The flag stops OnNextTrack from changing tracks while the music is off.
            isSoundMuted = !isOn;
        }

        public void OnTogglePoliceSiren(bool isOn)
        {
            PoliceSound.RaiseOnPoliceSoundToggle(isOn);
        }

        public void OnNextTrack()
        {
            if (!isSoundMuted)
            {
                GameMusic.Instance.OnMusicChange();
            }
        }

        public void OnCameraChange()
        {
            GameManager.Instance.raccCamera.NextCameraMode();
        }

        public void OnRefillAmmo()
        {
            // The button is hidden before the refill starts. This path needs a multiplayer
            // networkCharacter to exist.
            refillAmmoButton.SetActive(false);
            MultiplayerGameManager.Instance.networkCharacter.StartAmmoRefill();
        }

        public void OnResetVehicle()
        {
            VehicleInputManager.Instance.ResetVehicle();
        }
        #region HELPER FUNCTIONS

        private void ToggleCarInteractionButton(bool isDriving)
        {
            // Returns when the button is unassigned or destroyed.
            if (!toggleDrivingModeButton)
                return;
            if (!isDriving)
            {
                toggleDrivingModeButton.image.sprite = drivingModeImage;
            }
            else
            {
                toggleDrivingModeButton.image.sprite = freeRoamModeImage;
            }
        }

        public void OnDrivingStopped()
        {
            ToggleCarInteractionButton(false);
        }

        public void OnDrivingStarted()
        {
            ToggleCarInteractionButton(true);
        }



        private void ToggleAllAnimationButtonStates(bool state)
        {
            sitDownAnimationButton.interactable = state;
            lieOnGroundAnimationButton.interactable = state;
        }

        private void ToggleAnimationButtons()
        {
            // The local player is checked first. If there is neither a local player nor a network
            // character, the buttons keep their last state.
            if (GameManager.Instance.player != null)
            {
                if (GameManager.Instance.player.GetPlayerControllType() == PlayerControlType.FreeRoam)
                {
                    ToggleAllAnimationButtonStates(true);
                }
                else
                {
                    ToggleAllAnimationButtonStates(false);
                }
            }
            else if (MultiplayerGameManager.Instance.networkCharacter != null)
            {
                if (MultiplayerGameManager.Instance.networkCharacter.GetPlayerControllType() == PlayerControlType.FreeRoam)
                {
                    ToggleAllAnimationButtonStates(true);
                }
                else
                {
                    ToggleAllAnimationButtonStates(false);
                }
            }
        }

        private bool canInteractWithCar()
        {
            if (GameManager.Instance.player != null)
            {
                return GameManager.Instance.player.CanInteractWithCar();
            }
            else if (MultiplayerGameManager.Instance.networkCharacter != null)
            {
                return MultiplayerGameManager.Instance.networkCharacter.CanInteractWithCar();
            }
            // With neither character present the method returns false, which disables the car
            // button in Update.
            return false;
        }

        private bool canSwitchHangoutMode()
        {
            if (GameManager.Instance.player != null)
            {
            }
            else if (MultiplayerGameManager.Instance.networkCharacter != null)
            {
            }
            return false;
        }

        private void SetSignalStrength()
        {
            int signalIndex = 0;

            // For example: a ping of 300 gives 0.77, bucket 0; a ping of 600 gives 0.31, bucket 1;
            // a ping of 700 gives 0.15, bucket 2.
            if (signalStrength > 0.6f)
            {
                signalIndex = 0;
            }
            else if (signalStrength > 0.3f)
            {
                signalIndex = 1;
            }
            else
            {
                signalIndex = 2;
            }
            if (signalIndex < wifiSinalValue.Length)
            {
                wifiSignalImage.fillAmount = wifiSinalValue[signalIndex];
            }
            if (signalIndex < wifiSinalColors.Length)
            {
                wifiSignalImage.color = wifiSinalColors[signalIndex];
            }
        }

        IEnumerator CaptureScreenShotAndShare()
        {
            Time.timeScale = 0;
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            AdditiveUIManager.instance.shareView.ShowView(tex);
        }

        #endregion
    }
}
