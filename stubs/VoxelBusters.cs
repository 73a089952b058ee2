// Stand-in for the device notifications of VoxelBusters' Native Plugins: ScheduleLocalNotification
// prints its date and text, CancelAllLocalNotification how many waiting ones it cancels.
using System;
using System.Collections;

namespace VoxelBusters.NativePlugins {
    public class CrossPlatformNotification {
        public string AlertBody;
        public DateTime FireDate;
        public IDictionary UserInfo;
        public iOSSpecificProperties iOSProperties;
        public AndroidSpecificProperties AndroidProperties;

        public class iOSSpecificProperties {
            public bool HasAction;
            public string AlertAction;
            public string SoundName;
        }

        public class AndroidSpecificProperties {
            public string ContentTitle;
            public string TickerText;
            public string CustomSound;
            public string LargeIcon;
        }
    }

    public class NotificationService {
        int waiting;

        /// <summary>
        /// Unlike the real plug-in, nothing is scheduled on a device: the notification is only
        /// counted and printed, and its fire date's ticks come back as its id.
        /// </summary>
        public string ScheduleLocalNotification(CrossPlatformNotification notification) {
            waiting++;
            Console.WriteLine("[notification] " + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + " "
                + notification.AndroidProperties.ContentTitle + ": " + notification.AlertBody);
            return notification.FireDate.Ticks.ToString();
        }

        public void CancelAllLocalNotification() {
            if (waiting > 0) Console.WriteLine("[notification] " + waiting + " cancelled");
            waiting = 0;
        }
    }

    public static class NPBinding {
        public static readonly NotificationService NotificationService = new NotificationService();
    }
}
