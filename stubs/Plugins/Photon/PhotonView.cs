// Stand-in for Photon PUN's PhotonView, RPCs, serialization stream and callback base classes: RPCs run on this client's targets, callbacks reach every enabled MonoBehaviourPunCallbacks.
using System;
using IEnumerator = System.Collections.IEnumerator;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun.UtilityScripts { }

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }
    public enum RpcTarget { All, Others, AllBuffered, OthersBuffered }
    public enum ViewSynchronization { Off, UnreliableOnChange }

    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;
        internal PhotonMessageInfo(Player sender, PhotonView view) { Sender = sender; photonView = view; }
    }

    public class PhotonStream
    {
        readonly Queue<object> values = new Queue<object>();
        /// <summary>
        /// Values pass through a plain queue held in this object; nothing is serialized or sent
        /// over the network.
        /// </summary>
        internal PhotonStream(bool write) { IsWriting = write; }
        public bool IsWriting { get; }
        public bool IsReading => !IsWriting;
        public void SendNext(object obj) => values.Enqueue(obj);
        public object ReceiveNext() => values.Dequeue();
    }

    public interface IPunObservable { void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info); }

    public class PhotonAnimatorView : MonoBehaviour { }

    public class PhotonView : MonoBehaviour
    {
        internal Player owner;
        public List<Component> ObservedComponents = new List<Component>();
        public ViewSynchronization Synchronization = ViewSynchronization.UnreliableOnChange;
        public int ViewID { get; set; }
        public object[] InstantiationData { get; set; }
        /// <summary>The player who instantiated the view, else (a scene view) the room's master client.</summary>
        public Player Owner => owner ?? PhotonNetwork.MasterClient;
        public bool IsMine => Owner != null && Owner.IsLocal;
        /// <summary>
        /// Sets the owner at once, on this object only; in PUN the transfer is also sent to the
        /// other clients in the room.
        /// </summary>
        public void TransferOwnership(Player newOwner) => owner = newOwner;

        /// <summary>There is one client: All runs the method here, Others reaches nobody; buffered calls stay in the room.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (!Sendable(methodName)) return;
            if (target == RpcTarget.AllBuffered || target == RpcTarget.OthersBuffered) PhotonNetwork.CurrentRoom.buffered.Add((ViewID, methodName, parameters));
            if (target == RpcTarget.All || target == RpcTarget.AllBuffered) Run(methodName, parameters);
        }
        /// <summary>
        /// Only a target that is the local player runs the method; a call to any other player is
        /// dropped without a message, where PUN would send it to that player.
        /// </summary>
        public void RPC(string methodName, Player targetPlayer, params object[] parameters)
        {
            if (Sendable(methodName) && targetPlayer != null && targetPlayer.IsLocal) Run(methodName, parameters);
        }

        bool Sendable(string methodName)
        {
            if (PhotonNetwork.InRoom) return true;
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" is not sent.");
            return false;
        }

        /// <summary>Calls the [PunRPC] method of that name on the MonoBehaviours of this object, with PhotonMessageInfo last if it takes one.</summary>
        internal void Run(string methodName, object[] args)
        {
            args ??= new object[0];
            bool found = false;
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                var m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC), true)
                    && (x.GetParameters().Length == args.Length || x.GetParameters().Length == args.Length + 1 && x.GetParameters().Last().ParameterType == typeof(PhotonMessageInfo)));
                if (m == null) continue;
                found = true;
                var call = m.GetParameters().Length == args.Length ? args : args.Append(new PhotonMessageInfo(PhotonNetwork.LocalPlayer, this)).ToArray();
                try { if (m.Invoke(mb, call) is IEnumerator e) mb.StartCoroutine(e); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                catch (ArgumentException e) { Debug.LogException(e); }
            }
            if (!found) Debug.LogError("PhotonView with ID " + ViewID + " has no [PunRPC] method \"" + methodName + "\" that takes " + args.Length + " arguments.");
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView view;
        public PhotonView photonView => view ? view : view = GetComponent<PhotonView>();
    }

    /// <summary>Receives the network's callbacks while enabled.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() { if (!PhotonNetwork.targets.Contains(this)) PhotonNetwork.targets.Add(this); }
        public virtual void OnDisable() => PhotonNetwork.targets.Remove(this);

        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnRegionListReceived(RegionHandler regionHandler) { }
        public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics) { }
        public virtual void OnFriendListUpdate(List<FriendInfo> friendList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}
