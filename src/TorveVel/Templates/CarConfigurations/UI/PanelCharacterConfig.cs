/*
 * Lets the player change the garage character's outfit and, for police outfits, pick a weapon,
 * unlocking or taking guns by watching video ads. Start loads the saved cloth id, and
 * ChangeClothes cycles through the outfits. Each outfit change refreshes the police flag, which
 * shows or hides the weapon list. OnWeaponSelected stores the tapped gun id and either equips it
 * or asks for an ad; the ad result comes back through AdManager events subscribed only while the
 * object is active. ShowPanel and HidePanel fade the panel's CanvasGroup and move the character
 * out of or into the car.
 */
using UnityEngine;
using System.Collections;
using com.FenteRel.KingOfSteering2;
using UnityEngine.UI;
using System.Collections.Generic;
namespace TorveVel.Templates.CarConfigurations.UI
{
    public partial class PanelCharacterConfig : MonoBehaviour
    {
        public UIMotionTween[] allTweensRect;           
        public UIMotionTween weaponListView;    
        public Transform cameraView;
        public Image presetButtonImage;
        public Image customizeButtonImage;
        public InventoryItemView[] customizeWeaponButtons;
        [SerializeField] private GameObject weaponInfo;
        /// <summary>
        /// Gun id from the last OnWeaponSelected call. AdManager_OnVideoAdFinish reads it when a
        /// TAKE_GUN ad completes, so the reward goes to whichever gun was tapped last.
        /// </summary>
        int selectedGunIndex;
        private int totalClothes;
        /// <summary>
        /// Index into GarageCharacter's cloth configs, cycling from 0 to totalClothes - 1.
        /// </summary>
        private int currentSelection;

        private void Start()
        {
            Initialize();
        }

        #region Adds

        /// <summary>
        /// Ad callbacks are only subscribed while this object is active. Because AnimateOut
        /// deactivates it, an ad that finishes after the panel is hidden is not handled here.
        /// </summary>
        private void OnEnable()
        {
            AdManager.onVideoAdFinish += AdManager_OnVideoAdFinish;
            AdManager.onFaileToFinishVideoAd += AdManager_OnFaileToFinishVideoAd;
            AdManager.onNoVideoAdAvailable += AdManager_OnNoVideoAdAvailable;
        }

        private void OnDisable()
        {
            AdManager.onVideoAdFinish -= AdManager_OnVideoAdFinish;
            AdManager.onFaileToFinishVideoAd -= AdManager_OnFaileToFinishVideoAd;
            AdManager.onNoVideoAdAvailable -= AdManager_OnNoVideoAdAvailable;
        }


        private void AdManager_OnVideoAdFinish(VideoAdPurpose adPurpose)
        {
            // Other ad purposes are ignored, since the same static event serves every ad.
            if (adPurpose == VideoAdPurpose.TAKE_GUN)
            {
                Debug.Log("Show ad successfully for gun Index : " + selectedGunIndex);

                WeaponConfig weaponConfig = DataManager.Instance.GetWeaponConfigById(selectedGunIndex);

                // The ad is recorded before IsUnlocked is checked, so the ad that reaches the
                // required count unlocks the gun in this same call.
                weaponConfig.AddVideoAd();
                if (weaponConfig.IsUnlocked)
                {
                    for (int i = 0; i < customizeWeaponButtons.Length; i++)
                    {
                        // Every button whose inventoryId matches loses its lock icon and is
                        // clicked, so the gun is selected through the button's own handler.
                        if (customizeWeaponButtons[i].inventoryId == selectedGunIndex)
                        {
                            customizeWeaponButtons[i].lockIcon.SetActive(false);
                            customizeWeaponButtons[i].OnClickInventory();
                        }

                    }
                }
            }
        }

        private void AdManager_OnFaileToFinishVideoAd(VideoAdPurpose adPurpose)
        {
        }

        private void AdManager_OnNoVideoAdAvailable()
        {
            AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"), false, 1.5f);
        }

        #endregion

        #region Panel Animation

        public void ShowPanel()
        {
            gameObject.SetActive(true);
            UIManager.Instance.playerSelectorCamera.EnableCameraRotation();
            UIManager.Instance.carShowcaseCamera.FreezeMovement(true);
            for (int i = 0; i < allTweensRect.Length; i++)
            {
                allTweensRect[i].gameObject.SetActive(true);
            }
            // Stops a running AnimateOut so that its final SetActive(false) cannot hide the panel
            // while it is being shown again.
            StopAllCoroutines();
            StartCoroutine(AnimateIn());
            GarageCharacter.Instance.GetOutOfCar();
            CheckToShowWeaponInfo();
        }

        public void HidePanel()
        {   
            UIManager.Instance.carShowcaseCamera.FreezeMovement(false);     
            // Player data is written on every hide, after the outfit and weapon changes made while
            // the panel was open.
            DataManager.Instance.WritePlayerData();
            StartCoroutine(AnimateOut());

            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
            GarageCharacter.Instance.GetInCar();
            UIManager.Instance.playerSelectorCamera.DisableCameraRotation();
        }

        #endregion
        private void Initialize()
        {
            // Starts from the saved cloth id so ChangeClothes continues the cycle from the
            // player's current outfit.
            currentSelection = PlayerManager.instance.playerData.PlayerClothID;
            totalClothes = GarageCharacter.Instance.playerClothConfigs.Count;
            EnableDisableWeaponListView();
        }

        public void ChangeClothes()
        {
            currentSelection++;
            // Wraps to the first outfit: with 4 configs and selection 3, the increment gives 4,
            // which resets to 0.
            if (currentSelection >= totalClothes)
            {
                currentSelection = 0;
            }
            // The new id is stored and applied to the character before the weapon view refresh,
            // because that refresh reads the config at currentSelection.
            PlayerManager.instance.SetPlayerClothId(currentSelection);
            GarageCharacter.Instance.SetCharacterCloth(currentSelection);
            EnableDisableWeaponListView();
            CheckToShowWeaponInfo();
        }

        private void EnableDisableWeaponListView()
        {
            // The selected outfit's police flag is written to DataManager, so
            // CheckToShowWeaponInfo and OnVideoAd handling read the same value.
            DataManager.Instance.IsPolice = GarageCharacter.Instance.playerClothConfigs[currentSelection].isPolice;
            if (DataManager.Instance.IsPolice)
            {
                weaponListView.AnimatePanelIn();
                GarageCharacter.Instance.SetDefaultWeapon();
            }
            else
                weaponListView.AnimatePanelOut();
        }

        private void CheckToShowWeaponInfo()
        {
            // The hint appears only for a police outfit while not every weapon has had its first
            // use, and only in English. In other languages a police outfit leaves it untouched.
            if (DataManager.Instance.IsPolice && !DataManager.Instance.IsAllWeaponFirstTimeUsed())
            {
                if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
                {
                    weaponInfo.SetActive(true);
                    // Invoke calls the method by name, so renaming HideWeaponInfo breaks the
                    // ten-second auto-hide.
                    Invoke("HideWeaponInfo", 10f);
                }
            }
            else { weaponInfo.SetActive(false); }
        }
        void HideWeaponInfo()
        {
            weaponInfo.SetActive(false);
        }

        #region IEnumerators

        private IEnumerator AnimateIn()
        {
            // A rate of 1/0.3 makes the fade take about 0.3 seconds. At 60 fps each frame adds
            // about 0.056 to alpha.
            float rate = (1f / .3f);
            float i = 0.0f;           
            CanvasGroup panel = GetComponent<CanvasGroup>();
            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
            
        }

        private IEnumerator AnimateOut()
        {
            // Fades over about 0.7 seconds while every tween runs its own out animation, then
            // deactivates the panel, which also triggers OnDisable.
            float rate = (1f / .7f);
            float i = 1.0f;
            
            CanvasGroup panel = GetComponent<CanvasGroup>();
            for (int x = 0; x < allTweensRect.Length; x++)
            {
                allTweensRect[x].AnimatePanelOut();
            }
            while (i > 0.0f)
            {
                i -= rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
            
            gameObject.SetActive(false);
        }
        #endregion

        #region weapon press

        public void OnWeaponSelected(int index)
        {
            Debug.Log("Selected Gun Index : " + index);
            selectedGunIndex = index;
            WeaponConfig weaponConfig = DataManager.Instance.GetWeaponConfigById(selectedGunIndex);
            // There are three cases. A usable gun is equipped at once. A locked gun prompts with
            // the ads still needed. An unlocked gun that can't be used yet prompts to watch an ad
            // to take it.
            if (weaponConfig.CanUseWeapon())
            {
                //set equipped weapon
                DataManager.Instance.selectedWeaponID = selectedGunIndex;
                GarageCharacter.Instance.SetHandWeapon();
            }
            else if (!weaponConfig.IsUnlocked)
            {
                // Example: 3 ads required and 1 watched leaves 2 in the prompt.
                int remaining = weaponConfig.requiredVideoAdToUnlock - weaponConfig.watchedVideoAdCounter;

                AdditiveUIManager.instance.confirmationView.ShowView(GetRemainingAdToUnlockGunString(remaining), OnWatchAdYesButton, null);
            }
            else
            {
                AdditiveUIManager.instance.confirmationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("WATCH_AD_AND_TAKE_GUN"), OnWatchAdYesButton, null);
            }
        }

        public void OnWatchAdYesButton()
        {
            // The TAKE_GUN purpose routes the result back to AdManager_OnVideoAdFinish, which acts
            // on selectedGunIndex.
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.TAKE_GUN);
        }

        string GetRemainingAdToUnlockGunString(int remainingVideoToShow)
        {
            // English puts the count after the translated term, and other languages put it before.
            // With 2 remaining, the term is followed by "2" or preceded by "2".
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("REMAINING_AD_TO_UNLOCK_GUN") + remainingVideoToShow;
            }
            else
            {
                return remainingVideoToShow + I2.Loc.LocalizationManager.GetTermTranslation("REMAINING_AD_TO_UNLOCK_GUN");   
            }
        }

        #endregion
    }
}
