/*
 * Renders one chat bubble. SetMessage stores the sender and fills in the message, the optional
 * sender name and a relative age label. It then starts a coroutine that waits for the end of the
 * frame, sets the bubble's RectTransform height to the text height plus Offset, and runs the
 * caller's callback. The chat views pass their scroll-to-bottom method as that callback, so
 * scrolling starts only after the bubble has its final height. OnPlayerButton opens the sender's
 * profile from the stored id and name.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class ChatBoxItem : MonoBehaviour
    {
        [SerializeField] public Text chatMessageText;
        /// <summary>
        /// Added to the message text's height to get the bubble's height in ResizeMessageBox.
        /// </summary>
        [SerializeField] public float Offset;

        public bool isSendChatBox;
        /// <summary>
        /// When set, the sender name is not filled in and OnPlayerButton does nothing.
        /// </summary>
        public bool isPrivateChatBox;
        public Text messengerNameText;
        public Text messageTimeText;
        private RectTransform contentObject;
        /// <summary>
        /// Callback passed to SetMessage, run once after resizing; it may be null.
        /// </summary>
        private Action createdAction;
        private string playerPlayfabId;
        private string playerName;

        private void Start()
        {
            contentObject = GetComponent<RectTransform>();
        }

        public void SetMessage(string playerId, string playerName, string message, DateTime messageTime, Action action)
        {
            playerPlayfabId = playerId;
            this.playerName = playerName;
            createdAction = action;
            chatMessageText.text = LocalizationManager.ApplyRTLfix(message);
            if (!isPrivateChatBox)
                messengerNameText.text = LocalizationManager.ApplyRTLfix(playerName);
            messageTimeText.text = GetTimeInFormate(messageTime);
            StartCoroutine(ResizeMessageBox());
        }

        string GetTimeInFormate(DateTime messageTime)
        {
            // Picks the largest non-zero unit of the elapsed time. For example, 1 day 3 hours
            // gives 1 with the days term, and 2 hours 40 minutes gives 2 with the hours term.
            // Under a minute falls back to the seconds component, and a span in the future shows 0
            // seconds.
            TimeSpan totalTime = PlayfabManager.Now - messageTime;

            int totalTimeInNumber = totalTime.Seconds > 0 ? totalTime.Seconds : 0;
            string secondsString = LocalizationManager.GetTermTranslation("SECONDS AGO");
            if (totalTime.Days > 0)
            {
                totalTimeInNumber = totalTime.Days;
                secondsString = LocalizationManager.GetTermTranslation("DAYS AGO");
            }
            else if (totalTime.Hours > 0)
            {
                totalTimeInNumber = totalTime.Hours;
                secondsString = LocalizationManager.GetTermTranslation("HOURS AGO");
            }
            else if (totalTime.Minutes > 0)
            {
                totalTimeInNumber = totalTime.Minutes;
                secondsString = LocalizationManager.GetTermTranslation("MINUTES AGO");
            }

            // English puts the number before the term; other languages put the term first.
            if (LocalizationManager.CurrentLanguageCode.Equals("en") == true)
            {
                return totalTimeInNumber + " " + secondsString;
            }

            return secondsString + " " + totalTimeInNumber;
        }

        public void OnPlayerButton()
        {
            if (isPrivateChatBox == false)
            {
                UIManager.Instance.playerProfileView.ShowProfilebyId(playerPlayfabId, playerName, null);
            }
        }

        IEnumerator ResizeMessageBox()
        {
            // Waiting to the end of the frame lets the UI layout size the text before its height
            // is read below.
            yield return new WaitForEndOfFrame();
            Debug.Log("Text Height : " + chatMessageText.GetComponent<RectTransform>().rect.height);
            float messageHeight = chatMessageText.rectTransform.sizeDelta.y + Offset;
            contentObject.sizeDelta = new Vector2(contentObject.sizeDelta.x, messageHeight);
            if (createdAction != null)
                createdAction.Invoke();
        }
    }
}
