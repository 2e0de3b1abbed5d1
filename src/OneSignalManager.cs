/*
 * Connects the game to OneSignal push notifications. Start initializes the SDK and registers
 * handlers that only log received and opened notifications and permission or subscription changes.
 * After a successful PlayFab login, the player's PlayfabID becomes the OneSignal external user id.
 * SendPushNotificationToUser puts that same kind of id in include_external_user_ids to reach
 * another player. Sending builds a line of text from the message type and language code, forwards
 * it through TextChatManager, and then posts it as a push.
 */
using System;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using I2.Loc;
using OneSignalPush.MiniJSON;
using UnityEngine;

public class OneSignalManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one other code
    /// reaches.
    /// </summary>
    public static OneSignalManager Instance;

    void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // The login event is static. Pairing this subscription with the removal in OnDisable keeps
        // a disabled or destroyed manager off its invocation list.
        PlayfabManager.onPlayfabLoginDone += PlayfabManagerOnOnPlayfabLoginDone;
    }

    private void OnDisable()
    {
        PlayfabManager.onPlayfabLoginDone -= PlayfabManagerOnOnPlayfabLoginDone;
    }

    private void Start()
    {
        // The received and opened handlers are attached through the builder chain before EndInit
        // closes it.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationReceived(HandleNotificationReceived)
            .HandleNotificationOpened(HandleNotificationOpened)
            .EndInit();

        // Notifications that arrive while the app is in the foreground are shown as regular
        // notifications rather than as an in-app alert.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
        // All three observers only write to the log and change no game state.
        OneSignal.permissionObserver += OneSignal_permissionObserver;
        OneSignal.subscriptionObserver += OneSignal_subscriptionObserver;
        OneSignal.emailSubscriptionObserver += OneSignal_emailSubscriptionObserver;
    }

    private void PlayfabManagerOnOnPlayfabLoginDone(bool issuccess, bool isnewlycreated)
    {
        // A failed login leaves the external id untouched, so pushes aimed at this player's
        // PlayfabID reach the device only after a successful login.
        if (issuccess)
        {
            SetUserExternalId(PlayfabManager.Instance.PlayfabID);
        }
    }

    private void OneSignal_subscriptionObserver(OSSubscriptionStateChanges stateChanges)
    {
        Debug.Log("SUBSCRIPTION stateChanges: " + stateChanges);
        Debug.Log("SUBSCRIPTION stateChanges.to.userId: " + stateChanges.to.userId);
        Debug.Log("SUBSCRIPTION stateChanges.to.subscribed: " + stateChanges.to.subscribed);
    }

    private void OneSignal_permissionObserver(OSPermissionStateChanges stateChanges)
    {
        Debug.Log("PERMISSION stateChanges.from.status: " + stateChanges.from.status);
        Debug.Log("PERMISSION stateChanges.to.status: " + stateChanges.to.status);
    }

    private void OneSignal_emailSubscriptionObserver(OSEmailSubscriptionStateChanges stateChanges)
    {
        Debug.Log("EMAIL stateChanges.from.status: " + stateChanges.from.emailUserId + ", " +
                  stateChanges.from.emailAddress);
        Debug.Log(
            "EMAIL stateChanges.to.status: " + stateChanges.to.emailUserId + ", " + stateChanges.to.emailAddress);
    }

    private void HandleNotificationReceived(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        string message = payload.body;

        print("GameControllerExample:HandleNotificationReceived: " + message);
        print("displayType: " + notification.displayType);
        Debug.Log("Notification received with text: " + message);

        // additionalData is optional. When present, it is serialized with MiniJSON purely for the
        // log.
        var additionalData = payload.additionalData;
        if (additionalData == null)
        {
            Debug.Log("[HandleNotificationReceived] Additional Data == null");
        }
        else
        {
            Debug.Log("[HandleNotificationReceived] message " + message + ", " + "additionalData: " +
                      Json.Serialize(additionalData));
        }
    }

    private void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        string message = payload.body;
        string actionID = result.action.actionID;

        print("GameControllerExample:HandleNotificationOpened: " + message);
        Debug.Log("Notification opened with text: " + message);

        var additionalData = payload.additionalData;
        if (additionalData == null)
        {
            Debug.Log("[HandleNotificationOpened] Additional Data == null");
        }
        else
        {
            Debug.Log("[HandleNotificationOpened] message " + message + ", " + "additionalData: " +
                      Json.Serialize(additionalData));
        }

        if (actionID != null)
        {
            Debug.Log("Pressed ButtonId: " + actionID);
        }
    }

    /// <summary>
    /// The id passed here is what other players must pass as userCustomId to reach this device.
    /// </summary>
    public void SetUserExternalId(string externalId)
    {
        OneSignal.SetExternalUserId(externalId);
    }

    /// <summary>
    /// The same text goes out two ways: first as a private chat message through TextChatManager,
    /// then as a push addressed by external user id. For this to reach anyone, userCustomId must be
    /// the recipient's id as set by SetUserExternalId.
    /// </summary>
    public void SendPushNotificationToUser(string userCustomId, string playerName, string languageCode,
        MessageType messageType, string messageTerm)
    {
        string messageToSend = GetPushStringAccordingToLanguage(playerName, messageType, languageCode);

        TextChatManager.Instance.SendPrivateMessageToUpdatePlayerData(
            userCustomId, messageType, messageToSend);

        Dictionary<string, object> notificationContent = new Dictionary<string, object>();
        // The text is placed under the "en" key of contents whatever languageCode was, so Arabic
        // text is sent under that key too.
        notificationContent["contents"] = new Dictionary<string, string> {{"en", messageToSend}};

        notificationContent["include_external_user_ids"] = new List<string> {userCustomId};
        // Schedules delivery one second after now. The "U" format writes the universal full date
        // and time pattern.
        notificationContent["send_after"] = System.DateTime.Now.ToUniversalTime().AddSeconds(1).ToString("U");
        Debug.Log("Posting test notification now.");
        // Both callbacks only log the response serialized with MiniJSON, and nothing is reported
        // back to the caller.
        OneSignal.PostNotification(notificationContent,
            onSuccess: (Dictionary<string, object> responseSuccess) =>
            {
                Debug.Log(
                    "Notification posted successful! Delayed by about 30 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" +
                    Json.Serialize(responseSuccess));
            }, onFailure: (Dictionary<string, object> responseFailure) =>
            {
                Debug.Log("Notification failed to post:\n" + Json.Serialize(responseFailure));
            });
    }

    /// <summary>
    /// Builds the text from a localization term via LocalizationManager. For "en" the name comes
    /// first; for any other code the translated term comes first. For example, name "Ali" with a
    /// term translated as "joined" gives "Ali joined" for "en" and "joined Ali" otherwise.
    /// </summary>
    string GetPushStringAccordingToLanguage(string playerName, string message, string languageCode)
    {
        if (languageCode.Equals("en"))
        {
            return (playerName + " " + LocalizationManager.GetTermTranslation(message));
        }
        else
        {
            return (LocalizationManager.GetTermTranslation(message) + " " + playerName);
        }
    }

    /// <summary>
    /// Returns hard-coded text rather than localization terms. Any languageCode other than "en"
    /// yields the Arabic line, and a null code throws from Equals. StringMessage, EmojiMessage and
    /// the three invite types break out of the switch and reach the empty-string return. A value
    /// not listed throws ArgumentOutOfRangeException.
    /// </summary>
    string GetPushStringAccordingToLanguage(string playerName, MessageType messageType, string languageCode)
    {
        if (languageCode.Equals("en"))
        {
            switch (messageType)
            {
                case MessageType.StringMessage:
                    break;
                case MessageType.EmojiMessage:
                    break;
                case MessageType.SendFriendRequest:
                    return (playerName + " SENT YOU FRIEND REQUEST");
                case MessageType.AcceptFriendRequest:
                    return (playerName + " ACCEPT YOUR FRIEND REQUEST");
                case MessageType.SendLike:
                    return (playerName + " LIKES YOUR PROFILE");
                case MessageType.SendFreeGift:
                    return (playerName + " SENT YOU FREE GIFT");
                case MessageType.HighwayInvite:
                    break;
                case MessageType.CityInvite:
                    break;
                case MessageType.TafgerInvite:
                    break;
                case MessageType.DeclinePlayWithFriend:
                    return (playerName + " NOT ABLE TO PLAY WITH YOU RIGHT NOW");
                default:
                    throw new ArgumentOutOfRangeException("messageType", messageType, null);
            }
        }
        else
        {
            switch (messageType)
            {
                case MessageType.StringMessage:
                    break;
                case MessageType.EmojiMessage:
                    break;
                case MessageType.SendFriendRequest:
                    // The Arabic lines start with a space and append the player name at the end of
                    // the string.
                    return (" تم ارسال طلب الصداقة " + playerName);
                case MessageType.AcceptFriendRequest:
                    return (" تم قبول طلب الصداقة " + playerName);
                case MessageType.SendLike:
                    return (" أعجب بملفك " + playerName);
                case MessageType.SendFreeGift:
                    return (" أرسل هديتك المجانية " + playerName);
                case MessageType.HighwayInvite:
                    break;
                case MessageType.CityInvite:
                    break;
                case MessageType.TafgerInvite:
                    break;
                case MessageType.DeclinePlayWithFriend:
                    return (" لايريد اللعب معك بالوقت الحالي " + playerName);
                default:
                    throw new ArgumentOutOfRangeException("messageType", messageType, null);
            }
        }

        // Reached only from the cases that break. SendPushNotificationToUser still forwards this
        // empty text to chat and push.
        return string.Empty;
    }
}
