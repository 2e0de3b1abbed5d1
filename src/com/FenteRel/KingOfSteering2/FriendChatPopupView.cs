/*
 * Short notice of a friend's private message. ShowView fills in the sender name and RTL-fixed
 * text, animates in, and schedules HideView after three seconds; tapping the notice opens the full
 * chat with the stored sender.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FriendChatPopupView : MonoBehaviour
    {
        [SerializeField] public UIScaleTween inTween;
        [SerializeField] public UIScaleTween outTween;
        [SerializeField] public Text friendNameText;
        [SerializeField] public Text messageText;
        private string friendId;
        private string friendName;

        public void ShowView(string senderId, string senderName, string message)
        {
            StopAllCoroutines();
            friendId = senderId;
            friendName = senderName;
            friendNameText.text = LocalizationManager.ApplyRTLfix(senderName);
            messageText.text = LocalizationManager.FixRTL_IfNeeded(message, 0, false);
            gameObject.SetActive(true);
            inTween.AnimatePanelIn();
            // Invoke by name is a timer separate from coroutines, so StopAllCoroutines does not
            // cancel it.
            Invoke(nameof(HideView), 3f);
        }

        public void HideView()
        {
            StopAllCoroutines();
            StartCoroutine(WaitAndHide());
        }

        public void OnMessagePopupButton()
        {
            UIManager.Instance.friendChatChatView.ShowView(friendId, friendName);
        }

        IEnumerator WaitAndHide()
        {
            outTween.AnimatePanelOut();
            // The object is deactivated only once the out tween's time has elapsed.
            yield return new WaitForSeconds(outTween.animationTime);
            gameObject.SetActive(false);
        }
    }
}
