/*
 * Room lobby panel. It lists the players in the current room, shows the start button only to the
 * master client and shows a waiting message to everyone else. Player rows are pooled in
 * playerElements: clearing hides them, adding reuses the first hidden row or instantiates a new
 * one under content, and removing hides the row whose id matches. Connect and disconnect events
 * keep the list and the master check current while the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.Network {
    public partial class GameStatView : MonoBehaviour {
        public UIMotionTween panelTween;
        public Transform content;
        [SerializeField] private GameObject playerListObject, startGameBtnObj, messageObj;
        /// <summary>
        /// Every row ever created is kept here. Inactive rows are free for reuse, so the list only
        /// grows.
        /// </summary>
        List<PlayerView> playerElements = new List<PlayerView>();

        private void OnEnable()
        {
            NetworkListener.onPlayerConnectedToRoom += NetworkListener_onPlayerConnectedToRoom;
            NetworkListener.onPlayerDisconnectedFromRoom += NetworkListener_onPlayerDisconnectedFromRoom;

        }
        private void OnDisable()
        {
            NetworkListener.onPlayerConnectedToRoom -= NetworkListener_onPlayerConnectedToRoom;
            NetworkListener.onPlayerDisconnectedFromRoom -= NetworkListener_onPlayerDisconnectedFromRoom;
        }
        public void ShowView()
        {

            gameObject.SetActive(true);
            // Rows are hidden before the full player list is added back, so reopening the panel
            // does not duplicate entries.
            ClearPlayerList();
            AddPlayers(NetworkManager.Instance.GetPlayerList());
            SetStat();
            panelTween.AnimatePanelIn();
        }
        public void HideView()
        {

            panelTween.AnimatePanelOut();
        }
        void ClearPlayerList()
        {
            for (int i = 0; i < playerElements.Count; i++)
            {
                playerElements[i].gameObject.SetActive(false);
            }
        }
        void AddPlayers(NetworkPlayer[] players)
        {
            for (int i = 0; i < players.Length; i++)
            {
                AddPlayer(players[i]);
            }
        }
        void AddPlayer(NetworkPlayer player)
        {
            for (int i = 0; i < playerElements.Count; i++)
            {
                // The first inactive row is reused; SetPlayer reactivates it.
                if (!playerElements[i].gameObject.activeSelf)
                {
                    playerElements[i].SetPlayer(player);
                    return;
                }
            }

            CreateElement(player);
        }
        void RemovePlayer(NetworkPlayer player)
        {
            for (int i = 0; i < playerElements.Count; i++)
            {
                // Matches on player Id. If no row matches, nothing happens; a hidden row is later
                // reused by AddPlayer.
                if (playerElements[i].playerId == player.Id)
                {
                    playerElements[i].gameObject.SetActive(false);
                    break;
                }
            }
        }
        void CreateElement(NetworkPlayer player)
        {
            GameObject newPlayerList = Instantiate(playerListObject, content);
            // The row prefab must carry a PlayerView component for this lookup to succeed.
            playerElements.Add(newPlayerList.GetComponent<PlayerView>());
            playerElements[playerElements.Count - 1].SetPlayer(player);
        }
        void SetStat()
        {
            // Re-evaluated after every join and leave, so the start button appears if the master
            // role passes to this player.
            if (NetworkManager.Instance.Player.IsMaster)
            {
                startGameBtnObj.SetActive(true);
                messageObj.SetActive(false);
                startGameBtnObj.GetComponent<Button>().interactable = true;
                

            }
            else
            {
                messageObj.SetActive(true);
                startGameBtnObj.SetActive(false);
                
            }
        }
        public void OnClose()
        {
            OnLeaveRoom();
        }
        public void OnStartGame()
        {
            NetworkManager.Instance.StartGame();
        }
        public void OnLeaveRoom()
        {
            // Leaves with an empty string argument, hides this panel, and then reopens the
            // create/join panel.
            NetworkManager.Instance.LeaveRoom(string.Empty);
            HideView();
            UIManager.Instance.createJoinGameView.ShowView();
        }

        private void NetworkListener_onPlayerConnectedToRoom(NetworkPlayer player)
        {
            AddPlayer(player);
            SetStat();
        }

        private void NetworkListener_onPlayerDisconnectedFromRoom(NetworkPlayer player)
        {
            RemovePlayer(player);
            SetStat();
        }
    }
}
