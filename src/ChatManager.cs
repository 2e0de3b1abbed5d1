/*
 * Relays chat text between players in the room. Outgoing text is filtered and shown locally at
 * once through the static event, then sent by RPC to the other players. Their OnChat raises the
 * same event, and the final flag tells listeners whether the message is their own.
 */
using com.FenteRel.KingOfSteering2;
using Photon.Pun;
using UnityEngine;

public class ChatManager : MonoBehaviourPunCallbacks
{
    public delegate void OnChatMessage(string sender, string message, bool isMessageSendByMe);
    public static event OnChatMessage onChatMessage;

    public static void RaiseOnChatMessage(string sender, string message, bool isMessageSendByMe)
    {
        if (onChatMessage != null)
            onChatMessage(sender, message, isMessageSendByMe);
    }

    public static ChatManager Instance;
    void Start()
    {

    }

    private void Awake()
    {
        Instance = this;
        // With its observed components cleared, this view serializes no state and is used only for
        // RPCs.
        photonView.ObservedComponents.Clear();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void SendChat(string senderName, string message)
    {
        string _message = DataManager.Instance.GetBadWordFilteredString(message);
        // The local echo uses this player's nickname, while the remote players receive the
        // senderName argument.
        RaiseOnChatMessage(PhotonNetwork.NickName, _message, true);

        photonView.RPC("OnChat", RpcTarget.Others, senderName, _message);
    }

    [PunRPC]
    public void OnChat(string senderName, string message)
    {
        RaiseOnChatMessage(senderName, message, false);
    }
}
