/*
 * Panel for naming and creating a new room. The room gets the bad-word-filtered name, a player cap
 * that depends on the level, and two custom properties: C0 for the scene level and C1 for the
 * weather. GameListView and GameElementView read these properties back. While enabled, the panel
 * listens for creation success, which swaps this panel for the game status panel, and for creation
 * failure, which only hides the loading popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network {
    public class GameNameView : MonoBehaviour {
        public UIMotionTween panelTween;
        public InputField nameText;
        public Text gameNameDummyText;

        private void OnEnable()
        {
            NetworkListener.onCreatedRoom += NetworkListener_onCreatedRoom;
            NetworkListener.onCreateRoomFailed += NetworkListener_onCreateRoomFailed;
        }
        private void OnDisable()
        {
            NetworkListener.onCreatedRoom -= NetworkListener_onCreatedRoom;
            NetworkListener.onCreateRoomFailed -= NetworkListener_onCreateRoomFailed;
        }
        public void ShowView()
        {
            // Clears the previous name each time the panel opens.
            nameText.text = string.Empty;
            gameObject.SetActive(true);
            panelTween.AnimatePanelIn();
        }
        public void HideView()
        {
            panelTween.AnimatePanelOut();
        }
        public void OnClose()
        {
            HideView();
        }
        public void OnCreateClicked()
        {
            // An empty name does nothing and shows no message.
            if(nameText.text != string.Empty)
            {
               
                AdManager.Instance.ShowInterstitialAd(AdPlacementView.CREATE_JOIN);
                // The RTL fix is applied before the bad-word filter, so the room is named from the
                // same text the dummy label shows.
                string strGameName = I2.Loc.LocalizationManager.ApplyRTLfix(nameText.text);
                string filteredString = DataManager.Instance.GetBadWordFilteredString(strGameName);
                var options = new Dictionary<string, int>();
                options.Add("C0", (int)SceneController.Instance.selectedSceneLevel);
                options.Add("C1", (int)DataManager.Instance.SelectedWeather);
                // Tafger uses its own maximum player count; every other level uses MaxRoomPlayers.
                // Each value is cast through int to byte for CreateRoom.
                if(SceneController.Instance.selectedSceneLevel==GameLevelScene.Tafger)
                    NetworkManager.Instance.CreateRoom(filteredString, (byte)(int)DataManager.Instance.gameSettings.TafgerMaxRoomPlayers, options);
                else
                    NetworkManager.Instance.CreateRoom(filteredString, (byte)(int)DataManager.Instance.gameSettings.MaxRoomPlayers,options);

                AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("CREATING_NEW_GAME"), false, 1.5f);
            }
        }

        public void OnValueChange(InputField inputField)
        {
            string strGameName = I2.Loc.LocalizationManager.ApplyRTLfix(inputField.text);
            gameNameDummyText.text = strGameName;
        }
        private void NetworkListener_onCreateRoomFailed()
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
        }
        private void NetworkListener_onCreatedRoom()
        {
            HideView();
            AdditiveUIManager.instance.loadingPopup.HideView();
            UIManager.Instance.gameStatView.ShowView();
            
        }

    }
}
