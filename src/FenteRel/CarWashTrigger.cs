/*
 * Lets a player wash the car that enters this trigger, either at once when ad removal is active or
 * after a rewarded video ad. OnTriggerEnter stores the car's CarPropertyAssigner and shows a
 * yes/no dialog; in multiplayer it does so only for a car this client's PhotonView owns. Declining
 * passes no callback. OnWashCar either starts the wash directly or subscribes three static
 * AdManager events and requests a WASH_CAR ad, with each outcome removing them. A wash stops the
 * engine, plays particles and shows a 10-second popup, and Invoke ends it by method name after 10
 * seconds.
 */
using UnityEngine;
using CustomExtentions;
using UnityEngine.UI;
using I2.Loc;
using com.FenteRel.KingOfSteering2;
using TorveVel.Templates.CarConfigurations;

namespace FenteRel
{ 
    public class CarWashTrigger : MonoBehaviour
	{
        public ParticleSystem washParticle;

        /// <summary>
        /// Car from the latest prompt, used by both the start and the end of the wash.
        /// </summary>
        private CarPropertyAssigner detectedCarProperties;
        /// <summary>
        /// True for the 10 seconds of a wash. It blocks new prompts, together with the check that
        /// no confirmation dialog is already open.
        /// </summary>
        private bool isWashing;



        void OnTriggerEnter(Collider col)
        {

            CarPropertyAssigner carProperty = col.GetComponentInParent<CarPropertyAssigner>();

            if (!isWashing && carProperty != null && !AdditiveUIManager.instance.confirmationView.gameObject.activeSelf)
            {

                if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                {
                    // In multiplayer only the locally owned car gets the prompt, so another
                    // player's car passing through does not open it here.
                    if (carProperty.GetPhotonView().IsMine)
                    {
                        Debug.Log("There is car");

                        detectedCarProperties = carProperty;

                        AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_AND_WASH_CAR"), OnWashCar, null,ConfirmationDialogType.YesNo);
                    }

                }
                else
                {                
                    detectedCarProperties = carProperty;
                    AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_AND_WASH_CAR"), OnWashCar, null,ConfirmationDialogType.YesNo);
                }
            }
        }
        public void OnWashCar()
        {
            // With ads removed, the wash begins without subscribing any ad events.
            if (AdManager.Instance.isRemoveAdActive)
            {
                OnVideoAdSuccess();
            }
            else
            {
                AdManager.onVideoAdFinish += new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
                AdManager.onFaileToFinishVideoAd += new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
                AdManager.onNoVideoAdAvailable += new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);
                AdManager.Instance.ShowVideoAd(VideoAdPurpose.WASH_CAR);
            }
        }
        private void AdManager_onNoVideoAdAvailable()
        {
            AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd -= new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable -= new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);

            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"), false, 1.5f);
        }

        private void AdManager_onFaileToFinishVideoAd(VideoAdPurpose adPurpose)
        {
            AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd -= new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable -= new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);
        }

        private void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            // Only a WASH_CAR finish starts the wash; any finish removes all three handlers below.
            if (adPurpose == VideoAdPurpose.WASH_CAR)
            {
                OnVideoAdSuccess();
               
                AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            }
            AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd -= new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable -= new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);
        }
        void OnVideoAdSuccess()
        {
            detectedCarProperties.ToggleCarEngine(false);
            isWashing = true;
            washParticle.Play();
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("WASHING_CAR_PLEASE_WAIT"), true,10);
            // Invoke looks the method up by name, so renaming OnCarWashed would stop the wash from
            // ending. The 10 seconds match the popup duration above.
            Invoke("OnCarWashed", 10);
        }

        public void OnCarWashed()
        {
            // Restarts the engine of whichever car detectedCarProperties holds at this moment.
            detectedCarProperties.ToggleCarEngine(true);
            isWashing = false;
            washParticle.Stop();
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR_WASHED_SUCCESSFULLY"), false, 1.5f);
        }
	}
}
