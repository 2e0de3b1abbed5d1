/*
 * Public chat window for the channel named "KOS GLOBAL". ShowView activates the object and adds
 * bubbles for the channel's initial messages, putting the local player's own messages (matched by
 * PlayFab id) on the sent side; HideView destroys them all. While active, it listens for channel
 * messages and adds bubbles only for other players, since OnSendChat adds the local player's
 * messages directly after a successful send. Bubbles are prefab instances tracked oldest-first in
 * ChatBoxItemList, capped by the global history limit, and each calls SetScrollToLast once
 * resized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using PlayFab.ClientModels;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class GlobalChatView : MonoBehaviour
    {
        [SerializeField] public Text chatTitle;
        [SerializeField] public ChatBoxItem sendMessageBox;
        [SerializeField] public ChatBoxItem receiveMessageBox;
        [SerializeField] public InputField messageInputField;
        [SerializeField] public Text dummyText;
        [SerializeField] public Transform messageParent;
        [SerializeField] public ScrollRect scrollRect;
        public List<ChatBoxItem> ChatBoxItemList = new List<ChatBoxItem>();
        private int messageCount = 0;
        public void ShowView()
        {
            // ShowView adds bubbles without clearing; earlier bubbles are removed only by
            // HideView.
            gameObject.SetActive(true);
            List<PublicChatData> chatList = TextChatManager.Instance.GetInitialMessageOfPublicChannel("KOS GLOBAL");
            CreateInitMessages(chatList);
        }

        public void HideView()
        {
            ClearAllMessages();
            gameObject.SetActive(false);
        }

        void CreateInitMessages(List<PublicChatData> chatList)
        {
            foreach (PublicChatData message in chatList) {
                if (message.type == MessageType.StringMessage)
                {
                    if (message.pId.Equals(PlayfabManager.Instance.PlayfabID))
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

        void CreateMessages(List<PublicChatData> chatList)
        {
            foreach (PublicChatData message in chatList) {
                if (message.type == MessageType.StringMessage)
                {
                    if (string.IsNullOrEmpty(message.message) == false)
                    {
                        // The local player's own echoes are skipped, since OnSendChat has already
                        // shown them.
                        if (message.pId.Equals(PlayfabManager.Instance.PlayfabID) == false)
                        {
                            CreateReceiveMsg(message);
                        }
                    }
                }
                else if (message.type == MessageType.EmojiMessage)
                {
                }
            }
        }

        public void CreateSendMsg(PublicChatData chatData)
        {
            if (string.IsNullOrEmpty(chatData.message))
            {
                return;
            }
            CleanOldMessage();
            ChatBoxItem item = Instantiate(sendMessageBox, messageParent);
            ChatBoxItemList.Add(item);
            // Sent bubbles always show the name "ME", whatever pName holds.
            item.SetMessage(chatData.pId,"ME", chatData.message, chatData.dateTime,  SetScrollToLast);
        }

        public void CreateReceiveMsg(PublicChatData chatData)
        {
            if (string.IsNullOrEmpty(chatData.message))
            {
                return;
            }
            CleanOldMessage();
            ChatBoxItem item = Instantiate(receiveMessageBox, messageParent);
            ChatBoxItemList.Add(item);
            // Received bubbles keep the sender's id and name, so the bubble's player button can
            // open that profile.
            item.SetMessage(chatData.pId, chatData.pName, chatData.message, chatData.dateTime, SetScrollToLast);
        }

        void CleanOldMessage()
        {
            // Same trimming as the private view. When the list holds the limit, for example 30 of
            // 30, the oldest is destroyed so the new bubble keeps the count at 30.
            if (ChatBoxItemList.Count > TextChatManager.Instance.ChatConfigData.GlobalChatHistoryLimit - 1)
            {
                GameObject objToDestroy = ChatBoxItemList[0].gameObject;
                ChatBoxItemList.RemoveAt(0);
                Destroy(objToDestroy);
            }
        }

        void ClearAllMessages()
        {
            for (int i = ChatBoxItemList.Count - 1; i >= 0; i--)
            {
                Destroy(ChatBoxItemList[i].gameObject);
            }

            ChatBoxItemList.Clear();
        }

        public void SetScrollToLast()
        {
            // Started by name so the running scroll can be stopped by name and restarted for each
            // new bubble.
            StopCoroutine(nameof(ScrollToLast));
            StartCoroutine(nameof(ScrollToLast));
        }

        public void OnSendChat()
        {
            if (string.IsNullOrEmpty(messageInputField.text) == false)
            {
                // Bad words are filtered before sending, and the local bubble shows the filtered
                // text.
                string textToSend = DataManager.Instance.GetBadWordFilteredString(messageInputField.text);
                // The input is emptied before the send, so a failed send leaves the field empty
                // and adds no bubble.
                messageInputField.text = string.Empty;
                bool isSendSuccess = TextChatManager.Instance.SendPublicChatMessage(textToSend, MessageType.StringMessage);
                if (isSendSuccess == false)
                {
                    return;
                }

                CreateSendMsg(new PublicChatData()
                {
                    message = textToSend,
                    type = MessageType.StringMessage,
                    pName = "ME",
                    pId = string.Empty,
                    dateTime = PlayfabManager.Now
                });
            }
        }

        public void OnCloseButton()
        {
            HideView();
        }

        IEnumerator ScrollToLast()
        {
            // The scroll view is turned off and on again before its position is read.
            scrollRect.gameObject.SetActive(false);
            scrollRect.gameObject.SetActive(true);

            // Lerps from the current position to 0, the bottom, over about 0.5 s at rate 2 per
            // second.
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
            // Subscribed only while active; messages arriving while the window is closed are not
            // shown, though ShowView reloads the initial set.
            TextChatManager.onGlobalChatReceived += TextChatManagerOnOnGlobalChatReceived;
        }

        private void OnDisable()
        {
            TextChatManager.onGlobalChatReceived -= TextChatManagerOnOnGlobalChatReceived;
        }

        void TextChatManagerOnOnGlobalChatReceived(string channelname, string[] senders, List<PublicChatData> messages)
        {
            // The channel name and sender list are unused; every message in the batch goes through
            // CreateMessages.
            CreateMessages(messages);
        }
    }
}
