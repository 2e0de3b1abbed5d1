/*
 * Pop-up for a friend's invitation to play. ShowView stores the room data, friend id and scene,
 * fills in the sender name and an invitation sentence naming the scene, and animates the panel in.
 * Accepting hides the panel and asks the play-with-friend view to join the stored room with its
 * weather index and scene. Declining passes the friend id to that view's decline handler and then
 * hides. Hiding plays the out tween and deactivates the object once the tween time has passed.
 */
using System.Collections;

using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FriendChallengePopupView : MonoBehaviour
    {
        [SerializeField] public UIScaleTween inTween;
        [SerializeField] public UIScaleTween outTween;
        [SerializeField] public Text friendNameText;
        [SerializeField] public Text messageText;
        private PlayWithFriendData friendData;
        private GameLevelScene _gameScene;
        private string _freindId;

        public void ShowView(string frinedId, string senderName, PlayWithFriendData data, GameLevelScene gameScene)
        {
            Debug.Log("Sender : " + frinedId);
            Debug.Log("Name : " + senderName);
            Debug.Log("Room name : " + data.roomName);
            Debug.Log("Environment : " + data.weatherIndex);
            // Cancels a pending WaitAndHide, so a popup shown again during its out animation is
            // not deactivated afterwards.
            StopAllCoroutines();
            friendData = data;
            _freindId = frinedId;
            // _gameScene must be set before GetMessageString runs on the next lines, because the
            // sentence reads it.
            _gameScene = gameScene;
            friendNameText.text = LocalizationManager.ApplyRTLfix(senderName);
            messageText.text = GetMessageString().ToUpper();
            gameObject.SetActive(true);
            inTween.AnimatePanelIn();
        }

        public void HideView()
        {
            StopAllCoroutines();
            StartCoroutine(WaitAndHide());
        }

        string GetMessageString()
        {
            string environmentName = LocalizationManager.GetTermTranslation("city");
            // Main keeps the city term set above; values outside the enum throw.
            switch (_gameScene)
            {
                case GameLevelScene.Main:
                    break;
                case GameLevelScene.City:
                    environmentName = LocalizationManager.GetTermTranslation("city");
                    break;
                case GameLevelScene.Highway:
                    environmentName = LocalizationManager.GetTermTranslation("highway");
                    break;
                case GameLevelScene.Tafger:
                    environmentName = LocalizationManager.GetTermTranslation("tafger");
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }

            // English reads the invitation term and then the place; other languages put the place
            // first.
            if (LocalizationManager.CurrentLanguageCode.Equals("en") == true)
            {
                return LocalizationManager.GetTermTranslation("INVITES YOU IN") + " " + environmentName;
            }

            return environmentName + " " + LocalizationManager.GetTermTranslation("INVITES YOU IN");
        }

        public void OnAcceptChallenge()
        {
            HideView();
            UIManager.Instance.playWithFriendView.ShowPlayWithFriendViewForJoinRoom(friendData.roomName, friendData.weatherIndex , _gameScene);
        }

        public void OnDeclineChallenge()
        {
            UIManager.Instance.playWithFriendView.OnDeclinePlayWithFriend(_freindId);
            HideView();
        }

        IEnumerator WaitAndHide()
        {
            outTween.AnimatePanelOut();
            // Deactivation waits for the out tween's animationTime so the animation can finish.
            yield return new WaitForSeconds(outTween.animationTime);
            gameObject.SetActive(false);
        }
    }
}
