/*
 * Adapts the Swrve push-listener interface to two optional delegates. Each notification payload
 * goes to one of them: one when a notification is received, the other when the app is opened from
 * a notification.
 */
using System.Collections.Generic;
using SwrveUnity;

namespace DravaRio
{
    public class PushNotificationListener : ISwrvePushNotificationListener
    {
        public System.Action<Dictionary<string, object>> pushReceivedListener;
        public System.Action<Dictionary<string, object>> pushOpenedListener;

        public void OnNotificationReceived(Dictionary<string, object> notificationJson)
        {
            // With no delegate assigned, the payload is dropped silently; the same holds for the
            // opened case below.
            if (pushReceivedListener != null)
            {
                pushReceivedListener(notificationJson);
            }
        }

        public void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson)
        {
            if (pushOpenedListener != null)
            {
                pushOpenedListener(notificationJson);
            }
        }
    }
}
