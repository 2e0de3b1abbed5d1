/*
 * Panel for choosing between creating and joining an online game. Each time it is enabled it
 * uploads the car paint texture. Its buttons open the name-entry panel or the room-list panel held
 * by UIManager, and closing it restores the top bar only when the network login panel is not
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.KingOfSteering2.DataApi;

namespace com.FenteRel.Network {
    public class CreateJoinGameView : MonoBehaviour {
        public UIMotionTween panelTween;
        private void OnEnable()
        {
            // OnEnable runs on every activation, so the upload repeats each time the panel
            // reopens.
            DataApiManager.instance.UploadCarPaintTexture();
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
            // Only the out animation is started here; unlike ShowView, this method does not change
            // the object's active state itself.
            panelTween.AnimatePanelOut();
        }
        public void OnClose()
        {
            if(!UIManager.Instance.networkLoginView.activeSelf)
            {
                AdditiveUIManager.instance.topBarView.ShowPanel();
            }
            HideView();
        }
        public void OnCreateGame()
        {
            UIManager.Instance.gameNameView.ShowView();
        }
        public void OnJoinGame()
        {
            UIManager.Instance.gameListView.ShowView();
        }

    }
}
