/*
 * Appends each chat event to a rich-text log and keeps a list of messages marked read or unread,
 * with the unread count shown on a badge. Messages that arrive while the panel is open count as
 * read. Messages that arrive while it is closed raise the count until OnChatIcon opens the panel.
 * Input is shaped for right-to-left display and sent through the chat manager singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChatView : MonoBehaviour
{
    public Text chatCounterText;
    public InputField chatInputField;
    public Text chatText;
    public Text dummyInputText;
	public ChatCounterAnimation chatCounterAnimation;

    /// <summary>
    /// True while the panel is open; it decides whether an incoming message is stored as read.
    /// </summary>
    public bool isIn;
    public List<ChatMessage> chatMessages = new List<ChatMessage>();

    void OnEnable()
    {
        SetChatCounter();
        // Removed again in OnDisable, so a disabled view gets no messages and the static event
        // keeps no reference to it.
        ChatManager.onChatMessage += PhotonNetworkManager_onChatMessage;
    }

    private void PhotonNetworkManager_onChatMessage(string sender, string message, bool isSendByMe)
    {

        message = ArabicSupport.ArabicFixer.Fix(message);

        string m_senderFormattedText = "<color=yellow>" + sender + " : </color>";
        if(isSendByMe == true)
        {
            // Own messages are labelled "Me", but the stored ChatMessage keeps the real sender
            // name.
            m_senderFormattedText = "<color=blue>Me : </color>";
        }

        string t = m_senderFormattedText + message;
        t += "\n\n";

        chatText.text += t;
        if(isIn)
        {
            chatMessages.Add(new ChatMessage() { sender = sender, message = message, isRead = true });
        }
        else
        {
            chatMessages.Add(new ChatMessage() { sender = sender, message = message, isRead = false });
            SetChatCounter();
        }

        if(chatCounterAnimation.gameObject.activeSelf)
            chatCounterAnimation.Animate();
    }

    void OnDisable()
    {
        ChatManager.onChatMessage -= PhotonNetworkManager_onChatMessage;
    }

    public string GetChatMessageCountString()
    {
        int count = 0;
        
        foreach (var item in chatMessages)
        {
            if(item.isRead == false)
            {
                count++;
            }
        }

        // With zero unread the badge is blank rather than showing 0; three unread gives "3".
        return count == 0 ? string.Empty : string.Empty + count;
    }

    private void SetChatCounter()
    {
        chatCounterText.text = GetChatMessageCountString();
    }

    private void SetAllMessageStateToRead()
    {
        foreach (var item in chatMessages)
        {
            item.isRead = true;
        }

        SetChatCounter();
    }

    public void OnChatIcon()
    {
        if(isIn)
        {
            isIn = false;
        }
        else
        {
            isIn = true;
            SetAllMessageStateToRead();
        }
    }

    public void SendChat()
    {
        string msg = chatInputField.text;
        chatInputField.text = string.Empty;

        if (msg != string.Empty)
        {
            ChatManager.Instance.SendChat(Photon.Pun.PhotonNetwork.NickName, msg);
        }
    }

    public void OnValueChange(InputField inputField)
    {
        string fixedText = ArabicSupport.ArabicFixer.Fix(inputField.text);
        // The shaped text goes to a separate display Text, while the input field keeps the raw
        // characters that SendChat sends.
        dummyInputText.text = fixedText;
    }
}

public class ChatMessage
{
    public string sender;
    public string message;
    public bool isRead;
}
