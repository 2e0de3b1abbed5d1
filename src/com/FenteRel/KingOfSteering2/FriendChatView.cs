/*
 * Private chat window with one player. ShowView clears old bubbles, remembers the target id, and
 * rebuilds bubbles from TextChatManager's stored history, placing messages with id "ME" on the
 * sent side. While active, the window listens for incoming private messages and adds those from
 * the target player. Sending filters bad words, sends through TextChatManager, and adds a local
 * sent bubble on success. Each bubble is a prefab instance tracked oldest-first in ChatBoxItemList
 * and calls SetScrollToLast once resized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FriendChatView : MonoBehaviour
    {
        [SerializeField] public Text chatTitle;
        [SerializeField] public ChatBoxItem sendMessageBox;
        [SerializeField] public ChatBoxItem receiveMessageBox;
        [SerializeField] public InputField messageInputField;
        [SerializeField] public Text dummyText;
        [SerializeField] public Transform messageParent;
        [SerializeField] public ScrollRect scrollRect;
        /// <summary>
        /// Bubbles in display order, oldest at index 0; CleanOldMessage trims from the front.
        /// </summary>
        public List<ChatBoxItem> ChatBoxItemList = new List<ChatBoxItem>();
        /// <summary>
        /// Player id of the open conversation; incoming messages from anyone else are ignored.
        /// </summary>
        private string targetChatPlayer;
        public void ShowView(string playerId, string playerName)
        {
            gameObject.SetActive(true);
            ClearAllMessages();
            targetChatPlayer = playerId;
            chatTitle.text = LocalizationManager.ApplyRTLfix(playerName, 0, true);
            List<PrivateChatData> chatList = TextChatManager.Instance.GetOldPrivateChatOfPlayerToStartChat(playerId);
            foreach (PrivateChatData message in chatList)
            {
                if (message.type == MessageType.StringMessage)
                {
                    if (message.id.Equals("ME") == true)
                    {
                        CreateSendMsg(message);
                    }
                    else
                    {
                        CreateReceiveMsg(message);
                    }
                }
                else if (message.type == MessageType.EmojiMessage)
                {
                }
            }
        }

        public void HideView()
        {
            ClearAllMessages();
            gameObject.SetActive(false);
        }

        public void CreateSendMsg(PrivateChatData chatData)
        {
            if (string.IsNullOrEmpty(chatData.message) == true)
            {
                return;
            }
            CleanOldMessage();
            ChatBoxItem item = Instantiate(sendMessageBox, messageParent);
            ChatBoxItemList.Add(item);
            // Sent bubbles carry no id or name, and SetScrollToLast runs after the bubble resizes.
            item.SetMessage(string.Empty, string.Empty, chatData.message, chatData.dateTime ,  SetScrollToLast);
        }

        public void CreateReceiveMsg(PrivateChatData chatData)
        {
            if (string.IsNullOrEmpty(chatData.message) == true)
            {
                return;
            }
            CleanOldMessage();
            ChatBoxItem item = Instantiate(receiveMessageBox, messageParent);
            ChatBoxItemList.Add(item);
            item.SetMessage(string.Empty, string.Empty, chatData.message, chatData.dateTime, SetScrollToLast);
        }

        void CleanOldMessage()
        {
            // Fires when the count has reached the configured limit, so the new bubble keeps the
            // list at that limit. With a limit of 20, a list of 20 drops its oldest to 19, and the
            // add brings it back to 20. Only one bubble is removed per call.
            if (ChatBoxItemList.Count > TextChatManager.Instance.ChatConfigData.PrivateChatHistoryLimit - 1)
            {
                GameObject objToDestroy = ChatBoxItemList[0].gameObject;
                ChatBoxItemList.RemoveAt(0);
                Destroy(objToDestroy);
            }
        }

        void ClearAllMessages()
        {
            // Destroys every tracked bubble, then empties the list so later adds and trimming
            // start from zero.
            for (int i = ChatBoxItemList.Count - 1; i >= 0; i--)
            {
                Destroy(ChatBoxItemList[i].gameObject);
            }

            ChatBoxItemList.Clear();
        }

        public void SetScrollToLast()
        {
            // The coroutine is started by name so it can be stopped by name, which restarts the
            // scroll each time a bubble finishes resizing.
            StopCoroutine(nameof(ScrollToLast));
            StartCoroutine(nameof(ScrollToLast));
        }

        public void OnSendChat()
        {
            // The emptiness check reads dummyText, while the text sent comes from the input field.
            if (string.IsNullOrEmpty(dummyText.text) == false)
            {
                string textToSend = DataManager.Instance.GetBadWordFilteredString(messageInputField.text);
                bool isSendSuccess = TextChatManager.Instance.SendPrivateChatMessage(targetChatPlayer, textToSend);
                // On a failed send, no bubble is added and the input keeps its text.
                if (isSendSuccess == false)
                {
                    return;
                }

                CreateSendMsg(new PrivateChatData()
                {
                    message = textToSend,
                    type = MessageType.StringMessage,
                    id = "ME",
                    dateTime = PlayfabManager.Now
                });
                messageInputField.text = string.Empty;
            }
        }

        public void OnCloseButton()
        {
            HideView();
        }

        IEnumerator ScrollToLast()
        {
            // Moves verticalNormalizedPosition from its current value to 0, the bottom. With rate
            // 2 times deltaTime, i reaches 1 after about 0.5 s.
            float i = 0.0f;
            float rate = 2.0f;
            float normalvalue = scrollRect.verticalNormalizedPosition;

            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                scrollRect.verticalNormalizedPosition = Mathf.Lerp(normalvalue, 0, i);
                yield return 0;
            }
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so messages that arrive while the window is closed
            // add no bubbles.
            TextChatManager.onPrivateChatReceived += TextChatManagerOnOnPrivateChatReceived;
        }

        private void OnDisable()
        {
            TextChatManager.onPrivateChatReceived -= TextChatManagerOnOnPrivateChatReceived;
        }

        void TextChatManagerOnOnPrivateChatReceived(string sender, PrivateChatData message, string channelname)
        {
            if (sender.Equals(targetChatPlayer))
            {
                CreateReceiveMsg(message);
            }
        }
    }
}
