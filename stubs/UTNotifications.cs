// Stand-in for the UTNotifications plug-in (UTNotifications.Manager): scheduling a notification
// records it ("notification: <seconds>s <title>: <text>").
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class Manager
    {
        public static Manager Instance { get; } = new Manager();

        public void Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData)
        {
            Engine.Record("notification", triggerInSeconds + "s " + title + ": " + text);
        }
    }
}
