/*
 * Offers the local player coins for watching a rewarded video ad when their character enters this
 * trigger while free-roaming. OnTriggerEnter checks the game mode. In multiplayer it reads the
 * networked character and requires PhotonView ownership; otherwise it uses the single-player
 * PlayerControl. It then opens a yes/no dialog. Confirming subscribes three static AdManager
 * events and requests the ad, and every outcome handler removes all three.
 * isTransferMoneyInProgress blocks new prompts from the moment the dialog opens, and
 * lastTimeToAskForAd adds a five-second gap between prompts.
 */
using UnityEngine;
using I2.Loc;
using com.FenteRel.KingOfSteering2;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using Photon.Pun;

namespace FenteRel
{ 
	public class ATMTrigger : MonoBehaviour
	{
        /// <summary>
        /// Time.time of the last prompt. It starts at 0, so the first prompt can only appear once
        /// Time.time passes 5.
        /// </summary>
        float lastTimeToAskForAd;
        /// <summary>
        /// Set when the dialog opens. Cleared by cancel, by a missing or failed ad, or by a
        /// finished ATM ad. While it is true, entering the trigger does nothing.
        /// </summary>
        private bool isTransferMoneyInProgress;
        void OnTriggerEnter(Collider col)
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                // The gate reads the local networked character's ability, not the entering
                // collider's, so the ownership check below decides which collider counts.
                if (MultiplayerGameManager.Instance.networkCharacter.runningAbility == PlayerAbilityTypes.FreeRoam && !isTransferMoneyInProgress)
                {
                    // GetComponentInParent lets any child collider of the player hierarchy match,
                    // and IsMine keeps remote players from prompting this client.
                    PhotonView photonView = col.GetComponentInParent<PhotonView>();
                    if (photonView != null && photonView.IsMine && photonView.transform.CompareTag("Player"))
                    {
                        // Example: after a prompt at 12.0 s, the next one is allowed only once
                        // Time.time exceeds 17.0 s.
                        if (lastTimeToAskForAd + 5 < Time.time)
                        {
                            lastTimeToAskForAd = Time.time;
                            isTransferMoneyInProgress = true;
                            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_TO_WITHDRAW_MONEY"), OnConfirmWathcVideoAd, OnCancelToWatchVideoAd, ConfirmationDialogType.YesNo);
                        }
                    }
                }
            }
            else
            {
                if (GameManager.Instance.player.runningAbility == PlayerAbilityTypes.FreeRoam && !isTransferMoneyInProgress)
                {
                    PlayerControl playerControl = col.GetComponentInParent<PlayerControl>();
                    if (playerControl != null && playerControl.transform.CompareTag("Player"))
                    {
                        if (lastTimeToAskForAd + 5 < Time.time)
                        {
                            lastTimeToAskForAd = Time.time;
                            isTransferMoneyInProgress = true;
                            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_TO_WITHDRAW_MONEY"), OnConfirmWathcVideoAd, OnCancelToWatchVideoAd, ConfirmationDialogType.YesNo);
                        }
                    }
                }
            }        
        }
        private void OnConfirmWathcVideoAd()
        {
            // The events are static, so handlers are added just before each request and removed in
            // every outcome; otherwise repeated uses would stack duplicate handlers.
            AdManager.onVideoAdFinish += new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd += new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable += new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.GET_MONEY_FROM_ATM);
        }
        private void OnCancelToWatchVideoAd()
        {
            isTransferMoneyInProgress = false;
        }
        private void AdManager_onNoVideoAdAvailable()
        {
            isTransferMoneyInProgress = false;
            AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd -= new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable -= new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);

            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"), false, 1.5f);
        }

        private void AdManager_onFaileToFinishVideoAd(VideoAdPurpose adPurpose)
        {
            isTransferMoneyInProgress = false;
            AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd -= new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable -= new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);
        }

        private void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            // Coins are granted only for the ATM purpose, and the flag is cleared only inside this
            // branch; the handlers are removed either way.
            if (adPurpose == VideoAdPurpose.GET_MONEY_FROM_ATM)
            {
                // ATMMoney is cast to int, so any fraction is dropped; for example, 250.9 would
                // grant 250. The result callback is empty.
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, (int)DataManager.Instance.gameSettings.ATMMoney, (bool isSuccess, int updatedAmount) =>
                {
                }, true);
                isTransferMoneyInProgress = false;
            }
            AdManager.onVideoAdFinish -= new AdManager.OnVideoAdFinish(AdManager_onVideoAdFinish);
            AdManager.onFaileToFinishVideoAd -= new AdManager.OnFaileToFinishVideoAd(AdManager_onFaileToFinishVideoAd);
            AdManager.onNoVideoAdAvailable -= new AdManager.OnNoVideoAdAvailable(AdManager_onNoVideoAdAvailable);
        }
    }
}
