/*
 * Holds references to the network panels and exposes them through a static Instance. Awake sets it
 * and OnDestroy clears it, so with several instances the last one awakened wins, and destroying
 * any one of them clears it.
 */
using UnityEngine;

namespace com.FenteRel.Network {
    public class NetworkUIManager : MonoBehaviour {
        
        public static NetworkUIManager Instance;
        public LoginView loginView;
        public CreateJoinGameView createJoinGameView;
        public GameListView gameListView;
        public GameStatView gameStatView;
        public LoadingView loadingView;

       
        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }
    }
}
