/*
 * Notification payload; Body and Title start as empty strings rather than null when absent.
 */
using Newtonsoft.Json;
namespace TordeLix
{
	[System.Serializable]
	public class NotificationModel
	{
        public int NotificationId;
        public string Body = string.Empty;
        public string Title = string.Empty;
	}
}
