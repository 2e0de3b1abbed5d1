/*
 * Settings panel that shows sound volume sliders, three quality buttons and account buttons.
 * Slider changes go straight to AudioController and are also cached in two fields, which HideView
 * then writes to PlayerManager. OnEnable reloads those fields from the player data, so a reopened
 * panel starts from the saved values. Quality buttons recolour the images, store the new level in
 * DataManager and start a coroutine on AdditiveUIManager that applies the level behind a loading
 * popup. The reset and account buttons open shared popups on AdditiveUIManager and hand off to
 * ProfileManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class GameSettingView : MonoBehaviour
    {
        public UIMotionTween panelTween;
        public Slider sfxSlider;
        public Slider musicSlider;
        public Image highButtonImage;
        public Image mediumButtonImage;
        public Image lowButtonImage;
        public Color selectedColor;
        public Color disabledColor;
        public Image connectPlatformImage;
        public Image linkAccountPlatformImage;
        public Sprite playServiceSprite;
        [SerializeField] private GameObject connectButton, linkAccountButton;
        /// <summary>
        /// Last slider values. They are persisted only when HideView runs, so between a slider move
        /// and closing the panel they exist only here.
        /// </summary>
        private float musicVolume;
        private float sfxVolume;

        public delegate void OnSFXVolumeChanged(float value);

        public static event OnSFXVolumeChanged onSFXVolumeChanged;

        /// <summary>
        /// The null check avoids the NullReferenceException that comes from invoking a static event
        /// with no subscribers.
        /// </summary>
        public static void RaiseOnSFXVolumeChanged(float val)
        {
            if (onSFXVolumeChanged != null)
                onSFXVolumeChanged(val);
        }

        void OnEnable()
        {
            InitSliders();

            // The link button is read back from connectButton.activeSelf, so it must be set after
            // the connect button. A Guest profile shows Connect, and any other profile type shows
            // Link Account.
            connectButton.SetActive(ProfileManager.Instance.currentProfile.ProfileType == global::FenteRel.KOS.Profiles.ProfileType.Guest);
            linkAccountButton.SetActive(!connectButton.activeSelf);

            connectPlatformImage.sprite = playServiceSprite;
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }

        public void HideView()
        {
            PlayerManager.instance.UpdateMusicVolume(musicVolume);
            PlayerManager.instance.UpdateSFXVolume(sfxVolume);
            panelTween.AnimatePanelOut();
        }

        public void InitializeQualityLevel()
        {
            QualitySettings.SetQualityLevel(DataManager.Instance.QualityLevel);
            this.InitQualityButton();
        }

        void InitSliders()
        {
            this.sfxVolume = PlayerManager.instance.playerData.SFXVol;
            this.musicVolume = PlayerManager.instance.playerData.MusicVol;

            sfxSlider.value = this.sfxVolume;
            musicSlider.value = this.musicVolume;
        }

        /// <summary>
        /// Levels 6, 7 and 8 select the low, medium and high images. Any other stored value falls
        /// through to the high image.
        /// </summary>
        void InitQualityButton()
        {
            int qLevel = DataManager.Instance.QualityLevel;
            this.DisableAllQualityButton();
            if (qLevel == 6)
                this.lowButtonImage.color = this.selectedColor;
            else if (qLevel == 7)
                this.mediumButtonImage.color = this.selectedColor;
            else
                this.highButtonImage.color = this.selectedColor;
        }

        void DisableAllQualityButton()
        {
            this.highButtonImage.color = this.disabledColor;
            this.mediumButtonImage.color = this.disabledColor;
            this.lowButtonImage.color = this.disabledColor;
        }

        void OnConfirmResetData()
        {
            AdditiveUIManager.instance.loadingView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOADING"));
            DataManager.Instance.OnResetGameData();
            // HideView runs after the reset, so it writes this view's cached volumes back through
            // PlayerManager.
            HideView();
            SceneController.Instance.UnloadGarage();
            ProfileManager.Instance.LoginWithGameCenterOrGameService();
        }

        public void OnConnectButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOGIN"));
            ProfileManager.Instance.LinkGuestUserToGameCenterOrGameService();
        }

        public void OnLinkAccountButton()
        {
            AdditiveUIManager.instance.accountLinkPopupView.ShowView();
        }

        public void OnResetDataButton()
        {
            AdditiveUIManager.instance.confirmationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("ARE YOU SURE TO RESET CAR DATA"), OnConfirmResetData, null);
        }

        public void OnSFXSliderValueChange(float value)
        {
            this.sfxVolume = value;
            AudioController.Instance.OnSFXVolumeChanged(value);
        }

        public void OnMusicSliderValueChange(float value)
        {
            this.musicVolume = value;
            AudioController.Instance.OnMusicVolumeChanged(value);
        }

        public void OnHighQualityButton()
        {
            // Pressing the quality that is already stored does nothing, so no loading popup or
            // reapply happens.
            if (DataManager.Instance.QualityLevel == 8)
                return;
            this.DisableAllQualityButton();
            this.highButtonImage.color = this.selectedColor;
            // The coroutine runs on AdditiveUIManager, so it keeps going if this view is
            // deactivated. DataManager gets the new level straight away, while Unity's quality
            // level changes only when the coroutine reaches SetQualityLevel.
            AdditiveUIManager.instance.StartCoroutine(WaitForQUalityApply(8));
            DataManager.Instance.QualityLevel = 8;
        }

        public void OnMediumQualityButton()
        {
            if (DataManager.Instance.QualityLevel == 7)
                return;
            this.DisableAllQualityButton();
            this.mediumButtonImage.color = this.selectedColor;
            AdditiveUIManager.instance.StartCoroutine(WaitForQUalityApply(7));
            DataManager.Instance.QualityLevel = 7;
        }

        public void OnLowQualityButton()
        {
            if (DataManager.Instance.QualityLevel == 6)
                return;
            this.DisableAllQualityButton();
            this.lowButtonImage.color = this.selectedColor;
            AdditiveUIManager.instance.StartCoroutine(WaitForQUalityApply(6));
            DataManager.Instance.QualityLevel = 6;
        }

        IEnumerator WaitForQUalityApply(int wantedLevel)
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOADING_QUALITY_SETTINGS"));
            // iter gains 2/3 per second of scaled time, so the popup shows for about 1.5 seconds
            // before the level is applied, plus 0.25 seconds after. The loop advances only while
            // Time.timeScale is above zero.
            float rate = 2f / 3f;
            float iter = 0;
            while (iter < 1)
            {
                iter += rate * Time.deltaTime;
                yield return 0;
            }
            QualitySettings.SetQualityLevel(wantedLevel);
            yield return new WaitForSeconds(0.25f);
            AdditiveUIManager.instance.loadingPopup.HideView();
        }
    }
}
