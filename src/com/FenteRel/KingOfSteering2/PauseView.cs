/*
 * Pause menu with volume sliders, three input mode buttons and exits to the garage. Time is frozen
 * on show and resumed on hide only when DataManager reports a local game, so multiplayer sessions
 * keep running behind the menu. Slider values are applied at once and cached, then written to
 * PlayerManager in HideView. OnEnable reloads them from the saved player data.
 */
using UnityEngine;
using UnityEngine.UI;
using FenteRel.KOS.Multiplayer;
using Photon.Pun;
using com.FenteRel.VehicleInput;

namespace com.FenteRel.KingOfSteering2
{
    public class PauseView : MonoBehaviour
    {
        public UIMotionTween panelTween;
        public Image steerControl;
        public Image buttonControl;
        public Image gyroControl;
        public Slider sfxSlider;
        public Slider musicSlider;
        public Color selectedColor;
        public AudioSource musicAudio;

        private float musicVolume;
        private float sfxVolume;

        public delegate void OnSFXVolumeChanged(float value);

        public static event OnSFXVolumeChanged onSFXVolumeChanged;

        /// <summary>
        /// This event is separate from GameSettingView's event of the same name.
        /// OnSFXSliderValueChange raises only this one.
        /// </summary>
        public static void RaiseOnSFXVolumeChanged(float val)
        {
            if (onSFXVolumeChanged != null)
                onSFXVolumeChanged(val);
        }

        void OnEnable()
        {
            InitSliders();
        }

        public void ShowView()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
                Time.timeScale = 0;
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }

        public void HideView()
        {
            PlayerManager.instance.UpdateMusicVolume(musicVolume);
            PlayerManager.instance.UpdateSFXVolume(sfxVolume);
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
                Time.timeScale = 1;
            panelTween.AnimatePanelOut();
        }

        void InitSliders()
        {
            this.sfxVolume = PlayerManager.instance.playerData.SFXVol;
            this.musicVolume = PlayerManager.instance.playerData.MusicVol;

            sfxSlider.value = this.sfxVolume;
            musicSlider.value = this.musicVolume;
        }

        /// <summary>
        /// Camera controllers are disabled before leaving the Photon room, and time scale is reset.
        /// The loading view stays up until LoadGarageFromMultiplayer runs its callback.
        /// </summary>
        public void ONJumpToGarageFromMultiplayer()
        {
            CameraSwitcher.Instance.playerCameraController.enabled = false;
			CameraSwitcher.Instance.carCameraController.enabled = false;

            PhotonNetwork.LeaveRoom();
            Time.timeScale = 1;
            AdditiveUIManager.instance.loadingView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOADING"));
            SceneController.Instance.LoadGarageFromMultiplayer(0.5f, delegate ()
            {
                AdditiveUIManager.instance.loadingView.HideView();
            });
        }

        public void OnJumpToGarage()
        {
            // Time scale is reset unconditionally, because ShowView may have set it to 0 in a
            // local game.
            Time.timeScale = 1;
            GameManager.Instance.BackToGarage();
        }

        /// <summary>
        /// Each selector marks its own image with selectedColor and resets the other two to white
        /// before setting the input type.
        /// </summary>
        public void OnSelectSteeringControl()
        {
            this.steerControl.color = selectedColor;
            this.buttonControl.color = Color.white;
            this.gyroControl.color = Color.white;
            VehicleInputManager.Instance.CurrentInputType = ControlType.SteeringInput;
        }

        public void OnSelectButtonControl()
        {
            this.buttonControl.color = selectedColor;
            this.steerControl.color = Color.white;
            this.gyroControl.color = Color.white;
            VehicleInputManager.Instance.CurrentInputType = ControlType.ButtonInput;
        }

        public void OnSelectGyroControl()
        {
            this.gyroControl.color = selectedColor;
            this.buttonControl.color = Color.white;
            this.steerControl.color = Color.white;
            VehicleInputManager.Instance.CurrentInputType = ControlType.AccelerometerInput;
        }

        public void OnSFXSliderValueChange(float value)
        {
            // One slider move updates the player car's vehicle sound, this class's static event,
            // the cached value and AudioController. GameManager.Instance.playerCar must therefore
            // be set whenever the slider can move.
            GameManager.Instance.playerCar.vehicleControllerHelper.OnSetVehicleVolume(value);
            PauseView.RaiseOnSFXVolumeChanged(value);
            this.sfxVolume = value;
            AudioController.Instance.OnSFXVolumeChanged(value);
        }

        public void OnMusicSliderValueChange(float value)
        {
            // The music AudioSource is set directly, as well as through AudioController.
            this.musicAudio.volume = value;
            this.musicVolume = value;
            AudioController.Instance.OnMusicVolumeChanged(value);
        }
    }
}
