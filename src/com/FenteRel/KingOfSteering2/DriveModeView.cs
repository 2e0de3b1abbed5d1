/*
 * Pauses the game by setting Time.timeScale to 0 while the drive mode panel is open, and sets it
 * back to 1 on hide. Picking a mode hides the panel, loads gameplay and requests an interstitial
 * ad.
 */
using UnityEngine;
using Project.Scripts.Utils;
using Photon.Pun;

namespace com.FenteRel.KingOfSteering2
{
    public class DriveModeView : MonoBehaviour
    {
        /// <summary>
        /// Values follow declaration order, from ControlledDrift at 0 to ClassicDrift at 4.
        /// DriftModeSelectionView stores ClassicDrift + 1 for its customized mode.
        /// </summary>
        public enum DriftDriveMode
        {
            ControlledDrift,
            FunDrift,
            ExtremeDrift,
            UltimateDrift,
            ClassicDrift,
        }

        public UIMotionTween panelTween;

        public void ShowView()
        {
            Time.timeScale = 0;
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }

        public void HideView()
        {
            Time.timeScale = 1;
            panelTween.AnimatePanelOut();
        }

        public void OnDriftModeSelect(int driftMode)
        {
            HideView();
            UIManager.Instance.LoadGameplay();
            AdManager.Instance.ShowInterstitialAd(AdPlacementView.DRIFT_MODE);
        }

        public void OnClose()
        {
            HideView();
        }


    }
}
