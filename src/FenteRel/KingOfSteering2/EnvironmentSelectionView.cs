/*
 * Drives the environment selection screen: it highlights and stores the chosen weather, shows the
 * level buttons for the current game type, and turns a level button press into a scene choice.
 * Each level handler first requires a drift mode, showing instructions and stopping if
 * SelectedDriftMode is -1. The offline highway and Tafger picks load gameplay directly.
 * Multiplayer picks go through ConnectToPhoton, which opens network login when Photon is not ready
 * and the create/join view when it is. The selected weather image pulses through a coroutine that
 * restarts itself and is stopped and restarted by name on each weather change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Scripts.Utils;
using Photon.Pun;
using com.FenteRel.KingOfSteering2;
using UnityEngine.UI;
using I2.Loc;

namespace FenteRel.KingOfSteering2
{
    public partial class EnvironmentSelectionView : MonoBehaviour
    {
        public UIMotionTween panelTween;
        public RectTransform selectedWetherHighlighter;
        /// <summary>
        /// Holds the image that is currently pulsing. StartAnimatingWetherImage reads it every
        /// frame, so it must be set before that coroutine starts.
        /// </summary>
        Transform selectedWetherImageTransform;

        /// <summary>
        /// These lists run in parallel, indexed by weather value. The image and text background
        /// lists need at least as many entries as this one, which sets the loop bounds.
        /// </summary>
        public List<Transform> wetherSystemTransformList = new List<Transform>();
        public List<Transform> wetherSystemImageList = new List<Transform>();
        public List<Image> selectedWetherTextBGList = new List<Image>();
        public Color32 selectedWetherTextBGColor = Color.white;
        public Color32 deSelectedWetherTextBGColor = Color.white;
        [SerializeField] private GameObject[] multiplayerLevels, offlineLevels;
        [SerializeField] private GameObject driftModeSelectInstructions;

        void OnEnable()
        {
            AdditiveUIManager.instance.topBarView.HidePanel();
        }

        void OnDisable()
        {
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
            // Repeated from OnEnable, because OnEnable does not run again when ShowView is called
            // on an object that is already active.
            AdditiveUIManager.instance.topBarView.HidePanel();
            // Re-applies the stored weather, so the highlight and pulse match it on every open.
            SetSelectedWetherSystem((int)DataManager.Instance.SelectedWeather);
            SetLevels();
        }

        public void HideView()
        {
            panelTween.AnimatePanelOut();
        }

        void ConnectToPhoton()
        {
            Debug.Log("PhotonNetwork.connected : " + PhotonNetwork.IsConnectedAndReady);
            if (!PhotonNetwork.IsConnectedAndReady)
            {
                UIManager.Instance.networkLoginView.SetActive(true);
            }
            else
            {
                AdditiveUIManager.instance.loadingView.HideView();
                UIManager.Instance.createJoinGameView.ShowView();
            }
            // Both branches end by hiding the game mode view and this one, so the screen closes
            // whether login or create/join comes next.
            UIManager.Instance.gameModeView.HideView();
            HideView();
        }
        
        void SetLevels()
        {
            // Exactly one of the two level sets is active: Multiplayer shows multiplayerLevels,
            // and any other game type shows offlineLevels.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                for (int i = 0;i < multiplayerLevels.Length;i++)
                {
                    multiplayerLevels[i].SetActive(true);
                }
                for (int i = 0;i < offlineLevels.Length;i++)
                {
                    offlineLevels[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0;i < multiplayerLevels.Length;i++)
                {
                    multiplayerLevels[i].SetActive(false);
                }
                for (int i = 0;i < offlineLevels.Length;i++)
                {
                    offlineLevels[i].SetActive(true);
                }
            }
        }

        void SetSelectedWetherSystem(int wetherIndex)
        {
            for (int i = 0; i < wetherSystemTransformList.Count; i++)
            {
                // Every image is reset to full scale first, so the previously selected one does
                // not stay shrunk mid-pulse.
                wetherSystemImageList[i].localScale = Vector3.one;
                if (i == wetherIndex)
                {
                    // The weather is stored only when the index matches an entry. An index past
                    // the list leaves the stored weather and the highlight unchanged.
                    DataManager.Instance.SelectedWeather = (WeatherTypes)wetherIndex;
                    selectedWetherHighlighter.transform.SetParent(wetherSystemTransformList[i]);
                    // Sibling index 0 puts the highlighter first among the entry's children, so it
                    // is drawn behind them.
                    selectedWetherHighlighter.SetSiblingIndex(0);
                    selectedWetherHighlighter.anchoredPosition3D = Vector3.zero;
                    selectedWetherImageTransform = wetherSystemImageList[i];
                    SetSelectedWetherTextBGColor(wetherIndex);
                    // StopCoroutine by name only stops coroutines that were started by name, which
                    // is why both calls pass the string. This ends the previous pulse, including
                    // the chain it restarts itself through.
                    StopCoroutine("StartAnimatingWetherImage");
                    StartCoroutine("StartAnimatingWetherImage");
                }
            }
        }

        void SetSelectedWetherTextBGColor(int wetherIndex)
        {
            for (int i = 0; i < wetherSystemTransformList.Count; i++)
            {
                if (i == wetherIndex)
                {
                    selectedWetherTextBGList[i].color = selectedWetherTextBGColor;
                }
                else
                {
                    selectedWetherTextBGList[i].color = deSelectedWetherTextBGColor;
                }
            }

            // The selected image takes the same colour as the selected text background, and the
            // others go back to white.
            for (int i = 0; i < wetherSystemImageList.Count; i++)
            {
                if (i == wetherIndex)
                {
                    wetherSystemImageList[i].GetComponent<Image>().color = selectedWetherTextBGColor;
                }
                else
                {
                    wetherSystemImageList[i].GetComponent<Image>().color = Color.white;
                }
            }
        }

        bool ShowDriftModeInstructions()
        {
            // -1 means no drift mode has been chosen yet, and returning true tells the level
            // handlers to stop.
            if (DataManager.Instance.SelectedDriftMode == -1)
            {
                driftModeSelectInstructions.SetActive(true);
                return true;
            }
            return false;
        }

        IEnumerator StartAnimatingWetherImage()
        {
            // Pulses between 0.9 and full scale: starting at 1 it shrinks toward 0.9, and starting
            // below 0.98 it grows back to 1.
            Vector3 currentScale = selectedWetherImageTransform.localScale;
            Vector3 targetScale = new Vector3(0.9f, 0.9f, 0.9f);
            if (currentScale.x < 0.98f)
            {
                targetScale = Vector3.one;
            }
            // i grows by half the frame time each frame, so each leg takes about two seconds of
            // game time. Because Time.deltaTime follows Time.timeScale, the pulse stalls while the
            // time scale is 0.
            float time = 0.5f;
            float i = 0f;
            while (i < 1.0f)
            {
                i += Time.deltaTime * time;

                selectedWetherImageTransform.localScale = Vector3.Lerp(currentScale, targetScale, i);
                yield return 0;
            }
            selectedWetherImageTransform.localScale = targetScale;
            // Restarts itself by name so the next leg runs in the opposite direction and the
            // name-based StopCoroutine can still end the chain.
            StartCoroutine("StartAnimatingWetherImage");
        }

        //********BUTTON METHODS*******
        public void OnClose()
        {
            HideView();
        }

        public void OnOfflineHighwaySelect()
        {
            if (ShowDriftModeInstructions()) return;
            // This handler goes straight to the Main scene level, with no game type check and no
            // Photon connection.
            SceneController.Instance.selectedSceneLevel = GameLevelScene.Main;
            UIManager.Instance.LoadGameplay();
        }

        public void OnCitySelect()
        {
            if (ShowDriftModeInstructions()) return;
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                SceneController.Instance.selectedSceneLevel = GameLevelScene.City;
                ConnectToPhoton();
            }
            else
            {
            }
        }

        public void OnHighwaySelect()
        {
            if (ShowDriftModeInstructions()) return;
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                SceneController.Instance.selectedSceneLevel = GameLevelScene.Highway;
                ConnectToPhoton();
            }
            else
            {
                SceneController.Instance.selectedSceneLevel = GameLevelScene.Highway;
                UIManager.Instance.LoadGameplay();
            }
        }

        public void OnTafgerSelect()
        {
            if (ShowDriftModeInstructions()) return;

            // Excluded cars are blocked from this level with a message, before any scene or
            // weather is chosen.
            if (DataManager.Instance.tafgerCarData.IsCarExcluded(DataManager.Instance.CarConfig.SelectedCarName))
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR_IS_NOT_AVAILABLE_FOR_THIS_LEVEL"), false, 1.5f, null);
                Debug.Log("This car in not available for this level");
                return;
            }
            // Forces night weather for this level, overriding the weather pick. It runs only after
            // the car check, so a blocked car leaves the weather as it was.
            DataManager.Instance.SelectedWeather = WeatherTypes.Night;
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                SceneController.Instance.selectedSceneLevel = GameLevelScene.Tafger;
                ConnectToPhoton();
            }
            else
            {
                SceneController.Instance.selectedSceneLevel = GameLevelScene.Tafger;
                UIManager.Instance.LoadGameplay();
            }
        }

        public void OnWetherSystem(int wetherIndex)
        {
            SetSelectedWetherSystem(wetherIndex);
        }

        public void OnSelectDriftModes()
        {
            HideView();
            // Hides the instructions prompt that ShowDriftModeInstructions may have left on before
            // moving to the drift mode view.
            driftModeSelectInstructions.SetActive(false);
            UIManager.Instance.driftModeSelectionView.ShowView();
        }
    }
}
