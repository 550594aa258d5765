/*
 * Serializable messaging models: FCMModel pairs a notification with a typed data payload, and
 * FriendModel holds one friend entry.
 */
using Newtonsoft.Json;
using System;

namespace TordeLix
{
    [Serializable]
    public class FCMModel<T>
    {
        public NotificationModel notification;
        public T data;
    }

    [Serializable]
    public class FriendModel
    {
        public int Id;
        public string Avatar;
        public string Nickname;
        public string Username;
        public bool YouRequested;
        public int FreindState;
    }
}
