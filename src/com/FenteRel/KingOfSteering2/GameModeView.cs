/*
 * Mode-selection panel that sends the player on to environment selection as either a local or a
 * multiplayer game. Opening the panel hides the shared top bar, and only OnClose shows it again.
 * Single player goes ahead at once and also requests an interstitial ad. Multiplayer first needs
 * game settings loaded from PlayFab title data. If they are missing, it shows a loading popup and
 * refreshes them. It then either forces a game update or calls OnMultiplayer again to take the
 * ready path.
 */
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using Photon.Realtime;
using System.Collections;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;

namespace com.FenteRel.KingOfSteering2
{
    public class GameModeView : MonoBehaviour
    {
        public UIMotionTween panelTween;

        private void OnEnable()
        {
            // The top bar is restored only in OnClose; closing through HideView alone leaves the
            // bar hidden.
            AdditiveUIManager.instance.topBarView.HidePanel();
        }

        private void OnDisable()
        {

        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }

        public void HideView()
        {
            panelTween.AnimatePanelOut();
        }

        public void OnCancelUpdateGameFromStore()
        {
            Debug.Log("Cancel Game Update");
        }

        #region BUTTON CLICK

        public void OnClose()
        {
            HideView();
            AdditiveUIManager.instance.topBarView.ShowPanel();
        }

        public void OnSinglePlayer()
        {
            // gameType is set before environment selection opens, so that view and later ones see
            // Local. The car name and the mode are logged as two separate analytics events.
            DataManager.Instance.gameType = DataManager.GameTye.Local;
            UIManager.Instance.environmentSelectionView.ShowView();
            AdManager.Instance.ShowInterstitialAd(AdPlacementView.DRIFT_MODE);
            AnalyticsManager.Instance.LogEvent(UIManager.Instance.SelectedCar.carName.ToString());
            AnalyticsManager.Instance.LogEvent("SinglePlayer");
        }

        public void OnMultiplayer()
        {
            if (DataManager.Instance.isGameSettingsUpdated)
            {
                DataManager.Instance.gameType = DataManager.GameTye.Multiplayer;
                UIManager.Instance.environmentSelectionView.ShowView();
                AnalyticsManager.Instance.LogEvent(UIManager.Instance.SelectedCar.carName.ToString());
                AnalyticsManager.Instance.LogEvent("Multiplayer");
            }
            else
            {
                AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING"));
                PlayfabManager.Instance.UpdateGameTitleDataFromPlayfabInBetweenGame((bool isSuccess) =>
                {
                    // The loading popup is hidden first, whatever the result of the refresh.
                    AdditiveUIManager.instance.loadingPopup.HideView();
                    if (isSuccess)
                    {
                        if (DataManager.Instance.isGameSettingsUpdated)
                        {
                            // Example: if the fetched forceUpdateVersion is 5 and the installed
                            // one is 4, an update is forced and multiplayer is never entered. If
                            // both are 4, OnMultiplayer runs again, finds isGameSettingsUpdated
                            // true, and goes straight to the multiplayer branch, so it does not
                            // recurse further.
                            if ((int)DataManager.Instance.gameSettings.forceUpdateVersion > DataManager.Instance.forceUpdateVersion)
                            {
                                DataManager.Instance.OnForceUpdateGame();
                            }
                            else
                            {
                                OnMultiplayer();
                            }
                        }
                        else
                        {
                            // A fetch that succeeded without marking the settings updated and a
                            // failed fetch both end with the same message and leave gameType
                            // unchanged.
                            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SOMETHING WENT WRONG. PLEASE TRY AGAIN"));
                        }
                    }
                    else
                    {
                        AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SOMETHING WENT WRONG. PLEASE TRY AGAIN"));
                    }
                });
            }
        }

        public enum DriftDriveMode
        {
            ControlledDrift,
            FunDrift,
            ExtremeDrift,
            UltimateDrift,
            ClassicDrift
        }

        #endregion
    }
}
