// Stand-in for the OneSignal push SDK: init and settings are logged; a posted notification is delivered on a later frame to this device when it names this device's external id.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OSNotificationPayload
{
    public string notificationID, title, body;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
    public OneSignal.OSNotificationDisplayType displayType;
}

public class OSNotificationAction { public string actionID; }
public class OSNotificationOpenedResult { public OSNotification notification; public OSNotificationAction action; }
public class OSPermissionState { public bool hasPrompted; public int status; }
public class OSPermissionStateChanges { public OSPermissionState from, to; }
public class OSSubscriptionState { public bool subscribed; public string userId, pushToken; }
public class OSSubscriptionStateChanges { public OSSubscriptionState from, to; }
public class OSEmailSubscriptionState { public string emailUserId, emailAddress; }
public class OSEmailSubscriptionStateChanges { public OSEmailSubscriptionState from, to; }

public static class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
    public enum OSNotificationDisplayType { Notification, InAppAlert, None }
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void PermissionObservable(OSPermissionStateChanges stateChanges);
    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);
    public delegate void EmailSubscriptionObservable(OSEmailSubscriptionStateChanges stateChanges);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public class Builder
    {
        internal string appId;
        internal NotificationReceived received;
        internal NotificationOpened opened;
        public Builder HandleNotificationReceived(NotificationReceived handler) { received = handler; return this; }
        public Builder HandleNotificationOpened(NotificationOpened handler) { opened = handler; return this; }
        public void EndInit() { builder = this; Debug.Log("OneSignal init: " + appId); }
    }

    static Builder builder;
    static string externalUserId;

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;
    /// <summary>
    /// This stub raises none of these observers, and it never calls the opened handler.
    /// </summary>
    public static event PermissionObservable permissionObserver;
    public static event SubscriptionObservable subscriptionObserver;
    public static event EmailSubscriptionObservable emailSubscriptionObserver;

    public static Builder StartInit(string appId) => new Builder { appId = appId };

    public static void SetExternalUserId(string id)
    {
        externalUserId = id;
        Debug.Log("OneSignal external user id: " + id);
    }

    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
    {
        Debug.Log("OneSignal post: " + OneSignalPush.MiniJSON.Json.Serialize(data));
        // Only include_external_user_ids is read for recipients, as a sequence of strings, so
        // other targeting keys that OneSignal's API accepts, such as include_player_ids, lead to
        // the failure callback here.
        var ids = data.TryGetValue("include_external_user_ids", out var v) && v is IEnumerable<string> list ? list.ToList() : new List<string>();
        var contents = data.TryGetValue("contents", out var c) ? c as IDictionary<string, string> : null;
        string id = Guid.NewGuid().ToString();
        EngineHost.Later(() =>
        {
            if (ids.Count == 0) { onFailure?.Invoke(new Dictionary<string, object> { ["errors"] = new List<string> { "No recipients" } }); return; }
            onSuccess?.Invoke(new Dictionary<string, object> { ["id"] = id, ["recipients"] = ids.Count });
            if (builder == null || externalUserId == null || !ids.Contains(externalUserId)) return;
            // Only the English body goes into the payload, while title and additionalData stay
            // unset even when the posted data holds headings or data.
            var payload = new OSNotificationPayload { notificationID = id, body = contents != null && contents.TryGetValue("en", out var b) ? b : "" };
            builder.received?.Invoke(new OSNotification { payload = payload, displayType = OSNotificationDisplayType.Notification });
        });
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }
}
